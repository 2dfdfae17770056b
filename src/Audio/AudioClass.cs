/*
 * Enumerations that name the music tracks and sound effects, split into gameplay and menu sets.
 * Each member gets an implicit int value, starting at 0 and following declaration order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace ColonyDefense.Audio
{
	public enum GamePlayMusic
	{
		Music_Gameplay1,
		Music_Gameplay2,
		Music_Gameplay3,
		Music_Gameplay4,
		Music_Gameplay5,
		Music_Gameplay6,
		Music_Gameplay7,
		Music_Gameplay8,
		/// <summary>
		/// Music_MissionBrief comes after the eight gameplay tracks, so its value is 8.
		/// </summary>
		Music_MissionBrief,
		Music_EndGameCredits,
		Music_MenuTheme,
		Music_PlanetSelectionScreen
	}

	public enum GamePlaySFX
	{
		SFX_A2A_MissleExplode,
		SFX_A2A_MissleFire,
		SFX_AC_Fire,
		SFX_AC_Impact,
		SFX_BLC_BounceFire,
		SFX_BLC_Fire,
		SFX_Destroy_Boss,
		SFX_Destroy_LargeEnemy,
		SFX_Destroy_MedEnemy,
		SFX_Destroy_SmallEnemy,
		SFX_Enemy_AirBoss,
		SFX_Enemy_AirFast,
		SFX_Enemy_AirNormal,
		SFX_Enemy_AirSlow,
		SFX_Enemy_GroundBoss,
		SFX_Enemy_GroundFast,
		SFX_Enemy_GroundImmune,
		SFX_Enemy_GroundNormal,
		SFX_Enemy_GroundSlow,
		SFX_Enemy_GroundSplitter,
		SFX_FT_FireBlast,
		SFX_FT_FlameLoop,
		SFX_HUD_TowerCancel,
		SFX_HUD_TowerNavigation,
		SFX_HUD_TowerSelect,
		SFX_LC_Fire,
		SFX_Objects_PlaceTower,
		SFX_Objects_SellTower,
		SFX_Objects_UpgradeTower,
		SFX_OW_Impact,
		SFX_OW_Shot,
		SFX_SC_StasisFieldLoop,
		SFX_Transports_EngineLoop,
		SFX_WC_Blast,
		SFX_Colony_Hit
	}

	/// <summary>
	/// Reuses three names from GamePlayMusic but numbers them from 0. Music_MenuTheme is 1 here and
	/// 10 in GamePlayMusic, so casting between the two enums by number does not keep names matched.
	/// </summary>
	public enum MenuMusic
	{
		Music_EndGameCredits,
		Music_MenuTheme,
		Music_PlanetSelectionScreen,
	}
	 
	public enum MenuSfx
	{
		SFX_Menu_ButtonCancel,
		SFX_Menu_ButtonSelect,
		SFX_Menu_Navigate,
		SFX_Menu_StartLevel, 
		SFX_Menu_TextScroll,
		SFX_Menu_PlanetSelection,
		SFX_Menu_PlanetMove
	}
}
