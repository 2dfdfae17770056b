/*
 * Identifies the game screens; only the first two values are set explicitly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    enum ScreenType
    {
        LevelSelect = 0,
        Level = 1,
        /// <summary>
        /// Continues counting from Level, so MainMenu is 2 and Logo is 10.
        /// </summary>
        MainMenu,
        PauseMenu,
        HelpMenu,
        ControlsMenu,
        OptionsMenu,
        Talents,
        Tutorial,
        Credits,
        Logo
    }
}
