/*
 * Builds and runs the options menu: a column of main buttons (difficulty, volume, controller,
 * video, back) that open panels for choosing difficulty, setting sound and music volume, inverting
 * gamepad axes, and picking fullscreen and resolution. Load creates every widget, wires each one's
 * mouse, keyboard, d-pad and stick delegates to the private handlers, and links the Up/Down
 * neighbours used to move focus. Update and Draw walk the shared actionButtons list each frame;
 * the sliders and their arrow caps are not in that list and are handled on their own. Handlers
 * switch panels by setting visible, enabled and focus flags and by swapping the heading texture in
 * CurrentText. They write settings straight into the game's preferences, which are saved to file
 * when leaving the screen or choosing a difficulty.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;
using ColonyDefense.Audio;

namespace ColonyDefense
{
	class OptionsScreen : Screen, ColonyDefense.IActionListener
	{
		/// <summary>
		/// Both strings are read from the game's text table when the screen object is constructed,
		/// so the game and its TextDescriptions must already exist at that point. Draw picks one of
		/// them for the difficulty caption while showMode is set.
		/// </summary>
		private string textNormal = StaticUtilities.GetGame().TextDescriptions[183];
		private string textBeginner = StaticUtilities.GetGame().TextDescriptions[184];
		
		/// <summary>
		/// Set by Diff_Handle_A and cleared by Beginner_Handle_B. While it is true, Draw writes the
		/// current difficulty caption above the Beginner button.
		/// </summary>
		private bool showMode = false;
		
		GraphicsDevice graphics;
		InputManager input;
		SpriteFont sf;
		SpriteBatch sb;
		/// <summary>
		/// Main menu buttons and difficulty choices. All of them are created in Load, so nothing
		/// may touch them before Load has run.
		/// </summary>
		ButtonActionable BeginnerButton;
		ButtonActionable NormalButton;
		ButtonActionable DifficultyButton;
		ButtonActionable VolumeButton;
		ButtonActionable ControllerButton;
		ButtonActionable BackButton;
		ButtonActionable ControllerX;
		ButtonActionable ControllerY;
		ButtonActionable MouseX;
		ButtonActionable MouseY;
		Matrix ResolutionMatrix = Matrix.Identity;
		Color TextColor = Color.White;
		Color FocusedTextColor = Color.Gold;

		/// <summary>
		/// Buttons that Update, Draw, Handle_MouseOver and the panel handlers iterate over. The
		/// sliders and their arrow caps are kept out of it and handled explicitly, so they get
		/// neither the generic button drawing nor the focus clearing done by those loops.
		/// </summary>
		List<ButtonActionable> actionButtons;

		Texture2D BackGround;
		Texture2D ButtonTexture;
		Texture2D ButtonHighLight;
		Texture2D OptionsTextTexture;
		Texture2D SoundTextTexture;
		Texture2D ControllerTextTexture;
		Texture2D MouseTextTexture;
		Texture2D VideoTextTexture;
		/// <summary>
		/// Heading texture drawn at the top of the screen. Handlers swap it between the options,
		/// sound, controller and video headings to show which panel is open.
		/// </summary>
		Texture2D CurrentText;
		Texture2D FullScreenCheckBox;
		Texture2D RightArrow;
		Texture2D LeftArrow;
		Texture2D VolumeGradient;
		Texture2D SliderGlow;
		Texture2D SliderBackground;
		Texture2D CheckBox;
		Texture2D Check;

		/// <summary>
		/// Widgets for the two volume channels. Each slider has a minus cap at its left edge and a
		/// plus cap at its right edge. All six start hidden and disabled until
		/// VolumeButton_Handle_A shows them.
		/// </summary>
		ButtonActionable SoundLeftArrowButton;
		ButtonActionable SoundRightArrowButton;
		ButtonActionable SoundSlider;
		ButtonActionable MusicLeftArrowButton;
		ButtonActionable MusicRightArrowButton;
		ButtonActionable MusicSlider;
		ButtonActionable GamePadFlipXButton;
		ButtonActionable GamePadFlipYButton;
		ButtonActionable VideoButton;

		/// <summary>
		/// Fixed resolution choices, stacked 116 pixels apart. They start hidden and disabled and
		/// form an Up/Down chain below FullscreenButton that ends at VideoMode4.
		/// </summary>
		ButtonActionable VideoMode1;
		ButtonActionable VideoMode2;
		ButtonActionable VideoMode3;
		ButtonActionable VideoMode4;
		ButtonActionable FullscreenButton;

		Vector2 SoundGlow = new Vector2(893, 70);
		Vector2 MusicGlow = new Vector2(893, 120);

		/// <summary>
		/// Filled by GetDisplayModes at the end of Load.
		/// </summary>
		List<DisplayMode> modes;
		/// <summary>
		/// Resolution picker for the video panel. It reports a chosen mode through Handle_List_Box
		/// and a cancel through Handle_List_Box_B.
		/// </summary>
		ResolutionListBox listBox;


		/// <summary>
		/// Only stores the shared device, screen manager and input. Assets and widgets are created
		/// in Load, which must run before Update or Draw. The string argument is not kept.
		/// </summary>
		public OptionsScreen(ref ContentManager _content, ref GraphicsDevice _graphicsDevice, ref ScreenManager _screenManager, ref InputManager _input,string nothing)
		{
			myType = ScreenType.OptionsMenu;
			graphics = _graphicsDevice;
			screenManager = _screenManager;
			input = _input;
			 
			
		}

		enum Options
		{
			Volume=0,
			Controller,
			Mouse,
		}


		public override void Load()
		{
			modes = new List<DisplayMode>();
			actionButtons = new List<ButtonActionable>();
			// A ContentManager owned by this screen lets Unload release only this screen's assets,
			// leaving the game's shared content loaded.
			content = new ContentManager(screenManager.game.Services, "Content");
			screenActive = true;
			sb = new SpriteBatch(graphics);

			sf = content.Load<SpriteFont>("UI/Futura-Bold");

			BackGround = content.Load<Texture2D>("UI/CD_SpaceBackDrop");

			ButtonTexture = content.Load<Texture2D>("UI/MenuButton");
			ButtonHighLight = content.Load<Texture2D>("UI/MenuButtonHighLight");

			// Every heading texture except the mouse one goes through
			// StaticUtilities.GetLocalizedName before loading.
			OptionsTextTexture = content.Load<Texture2D>( StaticUtilities.GetLocalizedName("UI/OPTIONS-Text"));

			// The screen opens on the general options heading.
			CurrentText = OptionsTextTexture;
			

			SoundTextTexture = content.Load<Texture2D>(StaticUtilities.GetLocalizedName("UI/SOUND-Text"));

			ControllerTextTexture = content.Load<Texture2D>(StaticUtilities.GetLocalizedName("UI/CONTROLLER-Text"));

			MouseTextTexture = content.Load<Texture2D>("UI/MOUSE-Text");
			VideoTextTexture = content.Load<Texture2D>(StaticUtilities.GetLocalizedName("UI/VIDEO-Text"));

			SliderBackground = content.Load<Texture2D>("UI/Slider-Background");
			// Both caps load the same asset name. ContentManager returns its cached instance for a
			// repeated name, so the two fields refer to one texture.
			LeftArrow = content.Load<Texture2D>("UI/Slider-End");
			RightArrow = content.Load<Texture2D>("UI/Slider-End");
			VolumeGradient = content.Load<Texture2D>("UI/SoundGradient");
			SliderGlow = content.Load<Texture2D>("UI/SoundHighlight");
			FullScreenCheckBox = content.Load<Texture2D>("UI/FullScreen-CheckBox");
			CheckBox = content.Load<Texture2D>("UI/CheckBox-58x58");
			Check = content.Load<Texture2D>("UI/Check-58x58");

			// The list box is given this screen's font, input and SpriteBatch. Because it shares
			// the batch, its Draw is called from inside this screen's Begin/End pair.
			listBox = new ResolutionListBox();
			listBox.sf = sf;
			listBox.spriteSheet = content.Load<Texture2D>("UI/List-Box-SpriteSheet");
			listBox.input = input;
			listBox.sb = sb;
			listBox.Initialize();
			
			// Picking an entry applies that resolution through Handle_List_Box; pressing B closes
			// the video panel through Handle_List_Box_B.
			listBox.ListBoxItemSelectedCallback = Handle_List_Box;


			listBox.ButtonBDelegate = Handle_List_Box_B;

			// Main column: five buttons at the title-safe left edge plus 100, spaced 56 pixels
			// apart from y 200 (Difficulty) to y 424 (Back). Video, at 368, sits between
			// Controller and Back.
			DifficultyButton = new ButtonActionable();
			DifficultyButton.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
			DifficultyButton.SetButtonLocation(new Vector2(StaticUtilities.GetGraphicsDevice().Viewport.TitleSafeArea.X + 100, 200));
			DifficultyButton.Text = StaticUtilities.GetGame().TextDescriptions[185];
			DifficultyButton.SetVisible(true);
			DifficultyButton.SetEnabled(true);
			// Difficulty is the only button that has focus when the screen opens.
			DifficultyButton.SetFocus(true);
			DifficultyButton.SetInput(input);
			DifficultyButton.LeftClickDelegate = Diff_Handle_A;
			DifficultyButton.ButtonADelegate = Diff_Handle_A;
			// B on the difficulty button saves and leaves the screen, the same as B on the other
			// main buttons.
			DifficultyButton.ButtonBDelegate = VolumeButton_Handle_B;
			DifficultyButton.DownArrowDelegate = Diff_Handle_Down;
			DifficultyButton.DpadDownDelegate = Diff_Handle_Down;
			DifficultyButton.LeftStickDownDelegate = Diff_Handle_Down;
			DifficultyButton.MouseOverDelegate = Handle_MouseOver;

			// The two difficulty choices sit 500 pixels to the right of the main column, at the
			// same heights as Difficulty and Volume. They stay hidden until Diff_Handle_A shows
			// them.
			BeginnerButton = new ButtonActionable();
			BeginnerButton.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
			BeginnerButton.SetButtonLocation(new Vector2(StaticUtilities.GetGraphicsDevice().Viewport.TitleSafeArea.X + 600, 200));
			BeginnerButton.Text = StaticUtilities.GetGame().TextDescriptions[186];
			BeginnerButton.SetVisible(false);
			BeginnerButton.SetEnabled(false);
			BeginnerButton.SetFocus(false);
			BeginnerButton.SetInput(input);
			BeginnerButton.LeftClickDelegate = Beginner_Handle_A;
			BeginnerButton.ButtonADelegate = Beginner_Handle_A;
			BeginnerButton.ButtonBDelegate = Beginner_Handle_B;
			BeginnerButton.DpadDownDelegate = Beginner_Handle_Down;
			BeginnerButton.DownArrowDelegate = Beginner_Handle_Down;
			BeginnerButton.LeftStickDownDelegate = Beginner_Handle_Down;
			BeginnerButton.MouseOverDelegate = Handle_MouseOver;

			NormalButton = new ButtonActionable();
			NormalButton.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
			NormalButton.SetButtonLocation(new Vector2(StaticUtilities.GetGraphicsDevice().Viewport.TitleSafeArea.X + 600, 256));
			NormalButton.Text = StaticUtilities.GetGame().TextDescriptions[187];
			NormalButton.SetVisible(false);
			NormalButton.SetEnabled(false);
			NormalButton.SetFocus(false);
			NormalButton.SetInput(input);
			NormalButton.DpadUpDelegate = Normal_Handle_Up;
			NormalButton.UpArrowDelegate = Normal_Handle_Up;
			NormalButton.LeftStickUpDelegate = Normal_Handle_Up;
			NormalButton.ButtonADelegate = Normal_Handle_A;
			NormalButton.LeftClickDelegate = Normal_Handle_A;
			// Both difficulty choices cancel through Beginner_Handle_B.
			NormalButton.ButtonBDelegate = Beginner_Handle_B;
			NormalButton.MouseOverDelegate = Handle_MouseOver;
			
			VolumeButton = new ButtonActionable();
			VolumeButton.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
			VolumeButton.SetButtonLocation(new Vector2(StaticUtilities.GetGraphicsDevice().Viewport.TitleSafeArea.X + 100, 256));
			VolumeButton.Text = StaticUtilities.GetGame().TextDescriptions[80];
			VolumeButton.SetVisible(true);
			VolumeButton.SetEnabled(true);
			VolumeButton.SetFocus(false);
			VolumeButton.SetInput(input);
			VolumeButton.LeftClickDelegate = VolumeButton_Handle_A;
			VolumeButton.DpadDownDelegate = VolumeButton_Handle_DpadDown;
			VolumeButton.DownArrowDelegate = VolumeButton_Handle_DpadDown;
			VolumeButton.LeftStickDownDelegate = VolumeButton_Handle_DpadDown;
			VolumeButton.DpadUpDelegate = VolumeButton_Handle_DpadUp;
			VolumeButton.UpArrowDelegate = VolumeButton_Handle_DpadUp;
			VolumeButton.LeftStickUpDelegate = VolumeButton_Handle_DpadUp;
			VolumeButton.ButtonADelegate = VolumeButton_Handle_A;
			VolumeButton.ButtonBDelegate = VolumeButton_Handle_B;
			VolumeButton.MouseOverDelegate = Handle_MouseOver;

			ControllerButton = new ButtonActionable();
			ControllerButton.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
			ControllerButton.SetButtonLocation(new Vector2(StaticUtilities.GetGraphicsDevice().Viewport.TitleSafeArea.X + 100, 312));
			ControllerButton.Text = StaticUtilities.GetGame().TextDescriptions[81];
			ControllerButton.SetVisible(true);
			ControllerButton.SetFocus(false);
			ControllerButton.SetEnabled(true);
			ControllerButton.SetInput(input);
			ControllerButton.LeftClickDelegate = ControllsButton_Handle_A;
			ControllerButton.DpadUpDelegate = ControllsButton_HandleDpadUp;
			ControllerButton.UpArrowDelegate = ControllsButton_HandleDpadUp;
			ControllerButton.LeftStickUpDelegate = ControllsButton_HandleDpadUp;
			ControllerButton.DpadDownDelegate = ControllsButton_HandleDpadDown;
			ControllerButton.DownArrowDelegate = ControllsButton_HandleDpadDown;
			ControllerButton.LeftStickDownDelegate = ControllsButton_HandleDpadDown;
			ControllerButton.ButtonADelegate = ControllsButton_Handle_A;
			// Copies the delegate value already stored on VolumeButton, so this depends on
			// VolumeButton's B handler being assigned above. Moving this line earlier would copy
			// whatever the field held before that assignment.
			ControllerButton.ButtonBDelegate = VolumeButton.ButtonBDelegate;
			ControllerButton.MouseOverDelegate = Handle_MouseOver;

			BackButton = new ButtonActionable();
			BackButton.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
			BackButton.SetButtonLocation(new Vector2(StaticUtilities.GetGraphicsDevice().Viewport.TitleSafeArea.X + 100, 424));
			BackButton.Text = StaticUtilities.GetGame().TextDescriptions[82];
			BackButton.SetVisible(true);
			BackButton.SetFocus(false);
			BackButton.SetEnabled(true);
			BackButton.SetInput(input);
			BackButton.LeftClickDelegate = MouseButton_HandleLeftClick;
			BackButton.ButtonADelegate = MouseButton_HandleLeftClick;
			BackButton.DpadUpDelegate = MouseButton_HandleDpadUp;
			BackButton.UpArrowDelegate = MouseButton_HandleDpadUp;
			BackButton.LeftStickUpDelegate = MouseButton_HandleDpadUp;
			BackButton.ButtonBDelegate = VolumeButton.ButtonBDelegate;
			BackButton.MouseOverDelegate = Handle_MouseOver;

			VideoButton = new ButtonActionable();
			VideoButton.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
			VideoButton.SetButtonLocation(new Vector2(StaticUtilities.GetGraphicsDevice().Viewport.TitleSafeArea.X + 100, 368));
			VideoButton.Text = StaticUtilities.GetGame().TextDescriptions[83];
			VideoButton.SetEnabled(true);
			VideoButton.SetVisible(true);
			VideoButton.SetInput(input);
			VideoButton.DpadUpDelegate = VideoButton_HandleDpadUp;
			VideoButton.UpArrowDelegate = VideoButton_HandleDpadUp;
			VideoButton.LeftStickUpDelegate = VideoButton_HandleDpadUp;
			VideoButton.DpadDownDelegate = VideoButton_HandleDpadDown;
			VideoButton.DownArrowDelegate = VideoButton_HandleDpadDown;
			VideoButton.LeftStickDownDelegate = VideoButton_HandleDpadDown;
			VideoButton.ButtonADelegate = VideoButton_Handle_A;
			VideoButton.ButtonBDelegate = VolumeButton.ButtonBDelegate;
			VideoButton.LeftClickDelegate = VideoButton_Handle_A;
			VideoButton.MouseOverDelegate = Handle_MouseOver;
			
			//Sound
			SoundSlider = new ButtonActionable();
			// The slider's hit area is the whole background texture at (720, 256). Left and right
			// step the effect volume, down moves focus to the music slider, and B closes the sound
			// panel. The slider has no click handler; clicks go to the arrow caps.
			SoundSlider.SetButtonSize(new Rectangle(0, 0, SliderBackground.Width, SliderBackground.Height));
			SoundSlider.SetButtonLocation(new Vector2(720, 256));
			SoundSlider.SetVisible(false);
			SoundSlider.SetEnabled(false);
			SoundSlider.SetFocus(false);
			SoundSlider.SetInput(input);
			SoundSlider.ButtonBDelegate = SoundSlider_Handle_B;
			SoundSlider.DpadLeftDelegate = SoundSlider_Handle_DpadLeft;
			SoundSlider.LeftStickLeftDelegate = SoundSlider_Handle_DpadLeft;
			SoundSlider.DpadRightDelegate = SoundSlider_Handle_DpadRight;
			SoundSlider.LeftStickRightDelegate = SoundSlider_Handle_DpadRight;
			SoundSlider.LeftArrowDelegate = SoundSlider_Handle_DpadLeft;
			SoundSlider.RightArrowDelegate = SoundSlider_Handle_DpadRight;
			SoundSlider.DownArrowDelegate = SoundSlider_Handle_ArrowDown;
			SoundSlider.DpadDownDelegate = SoundSlider_Handle_ArrowDown;
			SoundSlider.LeftStickDownDelegate = SoundSlider_Handle_ArrowDown;

			SoundLeftArrowButton = new ButtonActionable();
			SoundLeftArrowButton.SetButtonSize(new Rectangle(0, 0, LeftArrow.Width, LeftArrow.Height));
			// The minus cap shares the slider's top-left corner, so it overlaps the slider's left
			// end.
			SoundLeftArrowButton.SetButtonLocation(new Vector2(720, 256));
			SoundLeftArrowButton.SetVisible(false);
			SoundLeftArrowButton.SetEnabled(false);
			SoundLeftArrowButton.SetFocus(false);
			SoundLeftArrowButton.SetInput(input);
			SoundLeftArrowButton.SetImage(ref LeftArrow);
			SoundLeftArrowButton.Text = "-";
			SoundLeftArrowButton.LeftClickDelegate = SoundLeftArrowButton_HandleMouseClick;

			SoundRightArrowButton = new ButtonActionable();
			SoundRightArrowButton.SetButtonSize(new Rectangle(0, 0, RightArrow.Width, RightArrow.Height));
			// Right-aligns the plus cap inside the slider: x = slider x + slider width - cap
			// width. For example, a 400-pixel slider at x 720 with a 40-pixel cap puts the cap at
			// x 1080, on the slider's row.
			SoundRightArrowButton.SetButtonLocation(new Vector2(SoundSlider.GetButtonLocation().X + SoundSlider.GetButtonSize().Width - SoundRightArrowButton.GetButtonSize().Width, SoundSlider.GetButtonLocation().Y));
			SoundRightArrowButton.SetVisible(false);
			SoundRightArrowButton.SetEnabled(false);
			SoundRightArrowButton.SetFocus(false);
			SoundRightArrowButton.SetInput(input);
			SoundRightArrowButton.SetImage(ref RightArrow);
			SoundRightArrowButton.Text = "+";
			SoundRightArrowButton.LeftClickDelegate = SoundRightArrowButton_HandleMouseClick;

			//Music

			MusicSlider = new ButtonActionable();
			// The music slider repeats the sound slider's layout 100 pixels lower, at y 356. Up
			// returns focus to the sound slider, and B uses the same close handler as the sound
			// slider.
			MusicSlider.SetButtonSize(new Rectangle(0, 0, SliderBackground.Width, SliderBackground.Height));
			MusicSlider.SetButtonLocation(new Vector2(720, 356));
			MusicSlider.SetVisible(false);
			MusicSlider.SetEnabled(false);
			MusicSlider.SetFocus(false);
			MusicSlider.SetInput(input);
			MusicSlider.ButtonBDelegate = SoundSlider_Handle_B;
			MusicSlider.DpadRightDelegate = MusicSlider_Handle_DpadRight;
			MusicSlider.LeftStickRightDelegate = MusicSlider_Handle_DpadRight;
			MusicSlider.DpadLeftDelegate = MusicSlider_Handle_DpadLeft;
			MusicSlider.LeftArrowDelegate = MusicSlider_Handle_DpadLeft;
			MusicSlider.LeftStickLeftDelegate = MusicSlider_Handle_DpadLeft;
			MusicSlider.RightArrowDelegate = MusicSlider_Handle_DpadRight;
			MusicSlider.UpArrowDelegate = MusicSlider_HandleArrowUp;
			MusicSlider.DpadUpDelegate = MusicSlider_HandleArrowUp;
			MusicSlider.LeftStickUpDelegate = MusicSlider_HandleArrowUp;
			
			MusicLeftArrowButton = new ButtonActionable();
			MusicLeftArrowButton.SetButtonSize(new Rectangle(0, 0, LeftArrow.Width, LeftArrow.Height));
			MusicLeftArrowButton.SetButtonLocation(new Vector2(720, 356));
			MusicLeftArrowButton.SetVisible(false);
			MusicLeftArrowButton.SetEnabled(false);
			MusicLeftArrowButton.SetFocus(false);
			MusicLeftArrowButton.SetInput(input);
			MusicLeftArrowButton.SetImage(ref LeftArrow);
			MusicLeftArrowButton.Text = "-";
			MusicLeftArrowButton.LeftClickDelegate = MusicLeftArrowButton_HandleMouseClick;

			MusicRightArrowButton = new ButtonActionable();
			MusicRightArrowButton.SetButtonSize(new Rectangle(0, 0, RightArrow.Width, RightArrow.Height));
			// Same right alignment as the sound plus cap, on the music row.
			MusicRightArrowButton.SetButtonLocation(new Vector2(MusicSlider.GetButtonLocation().X + MusicSlider.GetButtonSize().Width - MusicRightArrowButton.GetButtonSize().Width, MusicSlider.GetButtonLocation().Y));
			MusicRightArrowButton.SetVisible(false);
			MusicRightArrowButton.SetEnabled(false);
			MusicRightArrowButton.SetFocus(false);
			MusicRightArrowButton.SetInput(input);
			MusicRightArrowButton.SetImage(ref RightArrow);
			MusicRightArrowButton.Text = "+";
			MusicRightArrowButton.LeftClickDelegate = MusicRightArrowButton_HandleMouseClick;
			
			//Controller
			GamePadFlipYButton = new ButtonActionable();
			// Invert-Y sits one button width plus 50 pixels right of ControllerButton, on its row
			// (y 312); invert-X goes 56 pixels below it. Draw puts a checkbox just right of each.
			GamePadFlipYButton.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
			GamePadFlipYButton.SetButtonLocation(new Vector2(ControllerButton.GetButtonLocation().X + ButtonTexture.Width +50, ControllerButton.GetButtonLocation().Y));
			GamePadFlipYButton.SetVisible(false);
			GamePadFlipYButton.SetEnabled(false);
			GamePadFlipYButton.SetFocus(false);
			GamePadFlipYButton.SetInput(input);
			GamePadFlipYButton.Text = StaticUtilities.GetGame().TextDescriptions[84];
			GamePadFlipYButton.ButtonADelegate = FlipY_Handle_A;
			GamePadFlipYButton.LeftClickDelegate = FlipY_Handle_A;
			GamePadFlipYButton.ButtonBDelegate = FlipY_Handle_B;
			GamePadFlipYButton.DpadDownDelegate = FlipY_Handle_DpadDown;
			GamePadFlipYButton.DownArrowDelegate = FlipY_Handle_DpadDown;
			GamePadFlipYButton.LeftStickDownDelegate = FlipY_Handle_DpadDown;

			GamePadFlipXButton = new ButtonActionable();
			GamePadFlipXButton.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
			GamePadFlipXButton.SetButtonLocation(new Vector2(GamePadFlipYButton.GetButtonLocation().X, GamePadFlipYButton.GetButtonLocation().Y + 56));
			GamePadFlipXButton.SetVisible(false);
			GamePadFlipXButton.SetFocus(false);
			GamePadFlipXButton.SetEnabled(false);
			GamePadFlipXButton.SetInput(input);
			GamePadFlipXButton.Text = StaticUtilities.GetGame().TextDescriptions[85];
			GamePadFlipXButton.ButtonADelegate = FlipX_Handle_A;
			GamePadFlipXButton.LeftClickDelegate = FlipX_Handle_A;
			// Copied from GamePadFlipYButton, which was given FlipY_Handle_B above, so B on either
			// flip button closes the controller panel.
			GamePadFlipXButton.ButtonBDelegate = GamePadFlipYButton.ButtonBDelegate;
			GamePadFlipXButton.DpadUpDelegate = FlipX_Handle_DpadUp;
			GamePadFlipXButton.UpArrowDelegate = FlipX_Handle_DpadUp;
			GamePadFlipXButton.LeftStickUpDelegate = FlipX_Handle_DpadUp;


			//Video
			FullscreenButton = new ButtonActionable();
			// The fullscreen toggle heads the video panel at (690, 120). Down moves into the
			// VideoMode chain, and B closes the panel through VideoMode1_Handle_B, the same
			// handler the resolution buttons use.
			FullscreenButton.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
			FullscreenButton.SetButtonLocation(new Vector2(690, 120));
			FullscreenButton.SetEnabled(false);
			FullscreenButton.SetFocus(false);
			FullscreenButton.SetVisible(false);
			FullscreenButton.SetInput(input);
			FullscreenButton.Text = StaticUtilities.GetGame().TextDescriptions[86];
			FullscreenButton.LeftClickDelegate = FullScreen_Handle_LeftClick;
			FullscreenButton.ButtonADelegate = FullScreen_Handle_LeftClick;
			FullscreenButton.ButtonBDelegate = VideoMode1_Handle_B;
			FullscreenButton.DownArrowDelegate = FullScreen_Handle_Down_Arrow;
			FullscreenButton.DpadDownDelegate = FullScreen_Handle_Down_Arrow;
			FullscreenButton.LeftStickDownDelegate = FullScreen_Handle_Down_Arrow;

			VideoMode1 = new ButtonActionable();
			VideoMode1.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
			VideoMode1.SetButtonLocation(new Vector2(550, 200));
			VideoMode1.SetInput(input);
			VideoMode1.SetEnabled(false);
			VideoMode1.SetVisible(false);
			VideoMode1.Text = "1280 X 720 (Wide Screen)";
			VideoMode1.DpadDownDelegate = VideoMode1_Handle_DpadDown;
			VideoMode1.DownArrowDelegate = VideoMode1_Handle_DpadDown;
			VideoMode1.DpadUpDelegate = VideoMode1_Handle_DpadUp;
			VideoMode1.UpArrowDelegate = VideoMode1_Handle_DpadUp;
			VideoMode1.ButtonBDelegate = VideoMode1_Handle_B;
			VideoMode1.ButtonADelegate = VideoMode1_Handle_A;
			VideoMode1.LeftClickDelegate = VideoMode1_Handle_A;

			VideoMode2 = new ButtonActionable();
			VideoMode2.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
			VideoMode2.SetButtonLocation(new Vector2(550, 316));
			VideoMode2.SetInput(input);
			VideoMode2.SetEnabled(false);
			VideoMode2.SetVisible(false);
			VideoMode2.Text = "1920 X 1080 (Wide Screen)";
			VideoMode2.DpadDownDelegate = VideoMode2_Handle_DpadDown;
			VideoMode2.DownArrowDelegate = VideoMode2_Handle_DpadDown;
			VideoMode2.DpadUpDelegate = VideoMode2_Handle_DpadUp;
			VideoMode2.UpArrowDelegate = VideoMode2_Handle_DpadUp;
			VideoMode2.ButtonBDelegate = VideoMode1_Handle_B;
			VideoMode2.ButtonADelegate = VideoMode2_Handle_A;
			VideoMode2.LeftClickDelegate = VideoMode2_Handle_A;

			VideoMode3 = new ButtonActionable();
			VideoMode3.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
			VideoMode3.SetButtonLocation(new Vector2(550, 432));
			VideoMode3.SetInput(input);
			VideoMode3.SetEnabled(false);
			VideoMode3.SetVisible(false);
			VideoMode3.Text = "1280 X 960 (4:3)";
			VideoMode3.DpadDownDelegate = VideoMode3_Handle_DpadDown;
			VideoMode3.DownArrowDelegate = VideoMode3_Handle_DpadDown;
			VideoMode3.DpadUpDelegate = VideoMode3_Handle_DpadUp;
			VideoMode3.UpArrowDelegate = VideoMode3_Handle_DpadUp;
			VideoMode3.ButtonBDelegate = VideoMode1_Handle_B;
			VideoMode3.ButtonADelegate = VideoMode3_Handle_A;
			VideoMode3.LeftClickDelegate = VideoMode3_Handle_A;

			VideoMode4 = new ButtonActionable();
			VideoMode4.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
			VideoMode4.SetButtonLocation(new Vector2(550, 548));
			VideoMode4.SetInput(input);
			VideoMode4.SetEnabled(false);
			VideoMode4.SetVisible(false);
			VideoMode4.Text = "1024 X 768 (4:3)";
			// No down handler is assigned to the last resolution button, so the chain stops here.
			VideoMode4.DpadUpDelegate = VideoMode4_Handle_DpadUp;
			VideoMode4.UpArrowDelegate = VideoMode4_Handle_DpadUp;
			VideoMode4.ButtonBDelegate = VideoMode1_Handle_B;
			VideoMode4.ButtonADelegate = VideoMode4_Handle_A;
			VideoMode4.LeftClickDelegate = VideoMode4_Handle_A;

			// Neighbour links read by the generic up and down handlers; for example,
			// VolumeButton_Handle_DpadDown focuses VolumeButton.Down. The main column runs
			// Difficulty, Volume, Controller, Video, Back.
			DifficultyButton.Down = VolumeButton;
			VolumeButton.Up = DifficultyButton;
			VolumeButton.Down = ControllerButton;
			ControllerButton.Up = VolumeButton;
			ControllerButton.Down = VideoButton;
			BackButton.Up = VideoButton;
			VideoButton.Up = ControllerButton;
			VideoButton.Down = BackButton;

			// Video panel chain: the fullscreen toggle, then the four resolution buttons from top
			// to bottom.
			FullscreenButton.Down = VideoMode1;
			VideoMode1.Up = FullscreenButton;
			VideoMode1.Down = VideoMode2;
			VideoMode2.Up = VideoMode1;
			VideoMode2.Down = VideoMode3;
			VideoMode3.Up = VideoMode2;
			VideoMode3.Down = VideoMode4;
			VideoMode4.Up = VideoMode3;

			// This order is the order the buttons are updated and drawn in each frame.
			actionButtons.Add(DifficultyButton);
			actionButtons.Add(VolumeButton);
			actionButtons.Add(ControllerButton);
			actionButtons.Add(BackButton);
			actionButtons.Add(VideoButton);
			actionButtons.Add(FullscreenButton);
			actionButtons.Add(VideoMode1);
			actionButtons.Add(VideoMode2);
			actionButtons.Add(VideoMode3);
			actionButtons.Add(VideoMode4);
			actionButtons.Add(GamePadFlipYButton);
			actionButtons.Add(GamePadFlipXButton);
			actionButtons.Add(BeginnerButton);
			actionButtons.Add(NormalButton);

			// Runs last, after the list it fills was created at the top of Load.
			GetDisplayModes();

		}


		/// <summary>
		/// Copies every mode the default adapter supports that is at least 1024 pixels wide into
		/// the modes field. Unlike the list built in VideoButton_Handle_A, there is no format,
		/// height or refresh-rate filter, so the same size at several refresh rates or formats
		/// gives several entries.
		/// </summary>
		private void GetDisplayModes()
		{
			DisplayModeCollection collection = GraphicsAdapter.DefaultAdapter.SupportedDisplayModes;

			foreach (DisplayMode mode in collection)
			{
				if (mode.Width >= 1024)
				{
					modes.Add(mode);
				}
				
			}
		}

		/// <summary>
		/// Releases every asset loaded through this screen's ContentManager and disposes the
		/// SpriteBatch created in Load; Load must run again before the screen is drawn.
		/// </summary>
		public override void Unload()
		{
			content.Unload();
			sb.Dispose();
		}

		/// <summary>
		/// Writes the whole shared preferences object to file. Called when leaving the screen and
		/// after each difficulty choice; volume, inversion and video changes reach the file only at
		/// the next of these calls.
		/// </summary>
		private void SavePreferences()
		{
			StaticUtilities.GetGame().fileUtility.SavePreferences(screenManager.game.preferences);
		}


		/// <summary>
		/// Buttons in actionButtons are updated every frame whatever their state. The slider groups
		/// are updated only while their slider is enabled, so hidden sliders are not polled. The
		/// list box is updated every frame.
		/// </summary>
		public override void  Update(ref GameTime gametime)
		{
			foreach (ButtonActionable btn in actionButtons)
			{
				btn.Update(ref gametime);
			}

 		   if(SoundSlider.GetEnabled() == true)
		   {
			   SoundSlider.Update(ref gametime);
			   SoundLeftArrowButton.Update(ref gametime);
			   SoundRightArrowButton.Update(ref gametime);
		   }

		   if(MusicSlider.GetEnabled() == true)
		   {
			   MusicSlider.Update(ref gametime);
			   MusicLeftArrowButton.Update(ref gametime);
			   MusicRightArrowButton.Update(ref gametime);
		   }

		   listBox.Update(ref gametime);



		}


		public override void Draw(ref GameTime gametime)
		{
		    graphics.Clear(Color.Black);
			// Everything below is drawn in layout coordinates and scaled by the transform from
			// StaticUtilities.GetResolutionScale.
			sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, StaticUtilities.GetResolutionScale());
		    sb.Draw(BackGround, Vector2.Zero, Color.White);
			// The heading sits 100 pixels right of and 50 pixels below the title-safe corner.
			sb.Draw(CurrentText, new Vector2((StaticUtilities.GetGraphicsDevice().Viewport.TitleSafeArea.X +100), StaticUtilities.GetGraphicsDevice().Viewport.TitleSafeArea.Y + 50), Color.White);
			
			foreach (ButtonActionable btn in actionButtons)
			{
				if (btn.GetVisible() == true)
				{
					Vector2 temp = btn.GetButtonLocation();
					// Focus picks the highlight texture; hovering only tints whichever texture is
					// chosen light gray.
					if (btn.GetFocus() == true)
					{
						sb.Draw(ButtonHighLight, temp, btn.MouseOver ? Color.LightGray : Color.White);
					}
					else
					{
						sb.Draw(ButtonTexture, temp, btn.MouseOver ? Color.LightGray : Color.White);
					}
					if (btn.Text != null)
					{

						// Centres the caption on the button: offset = width/2 - text width/2,
						// where width/2 is integer division. A 300-wide button with 120-wide text
						// puts the text 90 pixels in; the trailing +1 moves it down one pixel.
						Vector2 z = sf.MeasureString(btn.Text);
						sb.DrawString(sf, btn.Text, new Vector2(temp.X + ((btn.GetButtonSize().Width / 2) - (z.X / 2)), temp.Y + ((btn.GetButtonSize().Height / 2) - (z.Y / 2))+1), Color.White);
										
					}

				}
			
			}

			if(SoundSlider.GetVisible() == true)
			{
				sb.Draw(SliderBackground, SoundSlider.GetButtonLocation(), Color.White);

				// The gradient is first centred in the slider, then scaled on X by SFXVolume
				// around its own left edge (origin zero), so it fills from the left. At 0.5 half
				// its width shows; at 0 nothing shows.
				sb.Draw(VolumeGradient, new Vector2(SoundSlider.GetButtonLocation().X + ((SoundSlider.GetButtonSize().Width / 2) - (VolumeGradient.Width / 2)), SoundSlider.GetButtonLocation().Y + ((SoundSlider.GetButtonSize().Height / 2) - (VolumeGradient.Height / 2))), null, Color.White, 0.0f, Vector2.Zero, new Vector2(screenManager.game.preferences.SFXVolume, 1.0f), SpriteEffects.None, 0);
				Color textcolor = Color.White;
				if(SoundSlider.GetFocus() == true)
				{
					textcolor = Color.Gold;
				}
				// The slider label is centred horizontally 35 pixels above the slider and turns
				// gold while the slider has focus.
				Vector2 temp = sf.MeasureString(StaticUtilities.GetGame().TextDescriptions[87]);
				sb.DrawString(sf, StaticUtilities.GetGame().TextDescriptions[87], new Vector2(SoundSlider.GetButtonLocation().X + ((SoundSlider.GetButtonSize().Width / 2) - (temp.X / 2)), SoundSlider.GetButtonLocation().Y - 35), textcolor);
			}

			if(SoundLeftArrowButton.GetVisible() == true)
			{
				sb.Draw(LeftArrow, SoundLeftArrowButton.GetButtonLocation(), Color.White);
				// The cap glyph is centred on its cap the same way button captions are centred.
				Vector2 temp = sf.MeasureString(SoundLeftArrowButton.Text);
				sb.DrawString(sf, SoundLeftArrowButton.Text, new Vector2(SoundLeftArrowButton.GetButtonLocation().X + ((SoundLeftArrowButton.GetButtonSize().Width / 2) - (temp.X/2)), SoundLeftArrowButton.GetButtonLocation().Y +((SoundLeftArrowButton.GetButtonSize().Height /2)-(temp.Y/2))),Color.White);
			}

			if(SoundRightArrowButton.GetVisible() == true)
			{
				sb.Draw(RightArrow, SoundRightArrowButton.GetButtonLocation(), Color.White);
				Vector2 temp = sf.MeasureString(SoundRightArrowButton.Text);
				sb.DrawString(sf, SoundRightArrowButton.Text, new Vector2(SoundRightArrowButton.GetButtonLocation().X + ((SoundRightArrowButton.GetButtonSize().Width / 2) - (temp.X / 2)), SoundRightArrowButton.GetButtonLocation().Y + ((SoundRightArrowButton.GetButtonSize().Height / 2) - (temp.Y / 2))), Color.White);
			}

			if(MusicSlider.GetVisible() == true)
			{
				sb.Draw(SliderBackground, MusicSlider.GetButtonLocation(), Color.White);
				// Same centred-then-scaled gradient as the sound row, driven by MusicVolume.
				sb.Draw(VolumeGradient, new Vector2(MusicSlider.GetButtonLocation().X + ((MusicSlider.GetButtonSize().Width / 2) - (VolumeGradient.Width / 2)), MusicSlider.GetButtonLocation().Y + ((MusicSlider.GetButtonSize().Height / 2) - (VolumeGradient.Height / 2))), null, Color.White, 0.0f, Vector2.Zero, new Vector2(screenManager.game.preferences.MusicVolume, 1.0f), SpriteEffects.None, 0);
				Color temp = Color.White;
				if(MusicSlider.GetFocus() == true)
				{
					temp = Color.Gold;
				}
				Vector2 z = sf.MeasureString(StaticUtilities.GetGame().TextDescriptions[88]);
				sb.DrawString(sf, StaticUtilities.GetGame().TextDescriptions[88], new Vector2(MusicSlider.GetButtonLocation().X + ((MusicSlider.GetButtonSize().Width / 2) - (z.X / 2)), MusicSlider.GetButtonLocation().Y - 35), temp);
			}

			if(MusicLeftArrowButton.GetVisible() == true)
			{
				sb.Draw(LeftArrow, MusicLeftArrowButton.GetButtonLocation(), Color.White);
				Vector2 z = sf.MeasureString(MusicLeftArrowButton.Text);
				sb.DrawString(sf, MusicLeftArrowButton.Text, new Vector2(MusicLeftArrowButton.GetButtonLocation().X + ((MusicLeftArrowButton.GetButtonSize().Width / 2) - (z.X / 2)), MusicLeftArrowButton.GetButtonLocation().Y + ((MusicLeftArrowButton.GetButtonSize().Height / 2) - (z.Y / 2))), Color.White);
			}

			if(MusicRightArrowButton.GetVisible() == true)
			{
				sb.Draw(RightArrow, MusicRightArrowButton.GetButtonLocation(), Color.White);
				Vector2 z = sf.MeasureString(MusicRightArrowButton.Text);
				sb.DrawString(sf, MusicRightArrowButton.Text, new Vector2(MusicRightArrowButton.GetButtonLocation().X + ((MusicRightArrowButton.GetButtonSize().Width / 2) - (z.X / 2)), MusicRightArrowButton.GetButtonLocation().Y + ((MusicRightArrowButton.GetButtonSize().Height / 2) - (z.Y / 2))), Color.White);
			}

			if(GamePadFlipYButton.GetVisible() == true)
			{
				// Draws the checkbox at half scale just right of the button, top-aligned. The
				// check mark is drawn over it at the same spot while the matching preference is
				// true.
				sb.Draw(CheckBox, new Vector2(GamePadFlipYButton.GetButtonLocation().X + GamePadFlipYButton.GetButtonSize().Width, GamePadFlipYButton.GetButtonLocation().Y), null, Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
				if(screenManager.game.preferences.PadInvertY == true)
				{
					sb.Draw(Check, new Vector2(GamePadFlipYButton.GetButtonLocation().X + GamePadFlipYButton.GetButtonSize().Width, GamePadFlipYButton.GetButtonLocation().Y), null, Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
				}

			}

			if(GamePadFlipXButton.GetVisible() == true)
			{
				sb.Draw(CheckBox, new Vector2(GamePadFlipXButton.GetButtonLocation().X + GamePadFlipXButton.GetButtonSize().Width, GamePadFlipXButton.GetButtonLocation().Y), null, Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
				if(screenManager.game.preferences.PadInvertX == true)
				{
					sb.Draw(Check, new Vector2(GamePadFlipXButton.GetButtonLocation().X + GamePadFlipXButton.GetButtonSize().Width, GamePadFlipXButton.GetButtonLocation().Y), null, Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
				}

			}

			if(FullscreenButton.GetVisible() == true)
			{
				// The fullscreen checkbox follows the same rule, reading preferences.FullScreen.
				sb.Draw(CheckBox, new Vector2(FullscreenButton.GetButtonLocation().X + FullscreenButton.GetButtonSize().Width, FullscreenButton.GetButtonLocation().Y), null, Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
				if(screenManager.game.preferences.FullScreen == true)
				{
					sb.Draw(Check, new Vector2(FullscreenButton.GetButtonLocation().X + FullscreenButton.GetButtonSize().Width, FullscreenButton.GetButtonLocation().Y), null, Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
				}

			}

			// Drawn inside this batch because the list box shares sb. It comes after the buttons,
			// so it is drawn over them.
			listBox.Draw(ref gametime);

			if (showMode == true)
			{
				// Exact float comparison: Beginner_Handle_A stores exactly 0.5f, so that value
				// shows the beginner caption and any other difficulty shows the normal one. The
				// caption sits 50 pixels right of and 25 pixels above the Beginner button.
				sb.DrawString(sf, StaticUtilities.GetGame().preferences.Difficulty==0.5f ? textBeginner : textNormal,new Vector2(BeginnerButton.GetButtonLocation().X + 50, BeginnerButton.GetButtonLocation().Y - 25), Color.White); 
			}
	
			sb.End();
	
			
			
		}

		#region Sound
		/// <summary>
		/// Clears focus, enabled and visible on both sliders and all four arrow caps. The
		/// controller and video panels call it first so that a sound panel still open does not stay
		/// active underneath.
		/// </summary>
		private void HideSoundSliders()
		{
			SoundSlider.SetFocus(false);
			SoundSlider.SetEnabled(false);
			SoundSlider.SetVisible(false);
			SoundLeftArrowButton.SetFocus(false);
			SoundLeftArrowButton.SetEnabled(false);
			SoundLeftArrowButton.SetVisible(false);
			SoundRightArrowButton.SetFocus(false);
			SoundRightArrowButton.SetEnabled(false);
			SoundRightArrowButton.SetVisible(false);
			MusicSlider.SetFocus(false);
			MusicSlider.SetEnabled(false);
			MusicSlider.SetVisible(false);
			MusicLeftArrowButton.SetFocus(false);
			MusicLeftArrowButton.SetEnabled(false);
			MusicLeftArrowButton.SetVisible(false);
			MusicRightArrowButton.SetFocus(false);
			MusicRightArrowButton.SetEnabled(false);
			MusicRightArrowButton.SetVisible(false);
		}

		private void VolumeButton_HandleLeftClick(ButtonActionable btn)
		{
		
		}
		/// <summary>
		/// The main column's up and down handlers move focus along the links set at the end of
		/// Load. They read the neighbour from their own fixed button, not from btn.
		/// </summary>
		private void VolumeButton_Handle_DpadDown(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			VolumeButton.SetFocus(false);
			VolumeButton.Down.SetFocus(true);
		}
		private void VolumeButton_Handle_DpadUp(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			VolumeButton.SetFocus(false);
			VolumeButton.Up.SetFocus(true);
		}
		/// <summary>
		/// Opens the sound panel. It shows both sliders and their caps, puts focus on the effects
		/// slider, and disables Volume, Controller and Video. Back stays enabled but unfocused.
		/// </summary>
		private void VolumeButton_Handle_A(ButtonActionable btn)
		{
			CurrentText = SoundTextTexture;
			SoundLeftArrowButton.SetVisible(true);
			SoundLeftArrowButton.SetEnabled(true);
			SoundSlider.SetVisible(true);
			SoundSlider.SetEnabled(true);
			SoundSlider.SetFocus(true);

			SoundRightArrowButton.SetVisible(true);
			SoundRightArrowButton.SetEnabled(true);

			MusicLeftArrowButton.SetVisible(true);
			MusicLeftArrowButton.SetEnabled(true);
			MusicSlider.SetVisible(true);
			MusicSlider.SetEnabled(true);

			MusicRightArrowButton.SetEnabled(true);
			MusicRightArrowButton.SetVisible(true);
			VolumeButton.SetFocus(false);
			VolumeButton.SetEnabled(false);
			ControllerButton.SetFocus(false);
			ControllerButton.SetEnabled(false);
			BackButton.SetEnabled(true);
			BackButton.SetFocus(false);
			VideoButton.SetEnabled(false);
			VideoButton.SetFocus(false);
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
		}

		/// <summary>
		/// Saves preferences, then leaves for the help menu. The main column's buttons share it as
		/// their B handler.
		/// </summary>
		private void VolumeButton_Handle_B(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonCancel);
			SavePreferences();

			screenManager.SwitchScreen(ScreenType.OptionsMenu, ScreenType.HelpMenu, "");

		}

		private void ControllsButton_HandleLeftClick(ButtonActionable btn)
		{
		
		}
		private void ControllsButton_HandleDpadUp(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			ControllerButton.SetFocus(false);
			ControllerButton.Up.SetFocus(true);
		}
		private void ControllsButton_HandleDpadDown(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			ControllerButton.SetFocus(false);
			ControllerButton.Down.SetFocus(true);
		}
		/// <summary>
		/// Opens the controller panel. The loop disables and unfocuses every listed button, the
		/// flip buttons included, so it must run before the lines below re-enable Back and show the
		/// flip buttons; in the other order those buttons would be disabled again.
		/// </summary>
		private void ControllsButton_Handle_A(ButtonActionable btn)
		{
			HideSoundSliders();
			
			foreach (ButtonActionable b in actionButtons)  
			{ 
				b.SetFocus(false); 
				b.SetEnabled(false); 
				 
			} 
			ControllerButton.SetFocus(false);
			BackButton.SetEnabled(true);
			GamePadFlipYButton.SetEnabled(true);
			GamePadFlipYButton.SetVisible(true);
			GamePadFlipYButton.SetFocus(true);
			GamePadFlipXButton.SetEnabled(true);
			GamePadFlipXButton.SetVisible(true);
			CurrentText = ControllerTextTexture;

			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
		}

		/// <summary>
		/// The Back button's A and click handler; it saves and switches screens exactly as
		/// VolumeButton_Handle_B does.
		/// </summary>
		private void MouseButton_HandleLeftClick(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonCancel);
			SavePreferences();
			screenManager.SwitchScreen(ScreenType.OptionsMenu, ScreenType.HelpMenu, "");
		}

		/// <summary>
		/// Moves focus from Back to Video through BackButton.Up.
		/// </summary>
		private void MouseButton_HandleDpadUp(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			BackButton.SetFocus(false); 
			BackButton.Up.SetFocus(true);
		}
		private void MouseButton_HandleDpadDown(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			BackButton.SetFocus(false); 
			BackButton.Down.SetFocus(true);
		}

		/// <summary>
		/// Lowers the effect volume by 0.1 and clamps it at 0; for example, 0.05 becomes -0.05 and
		/// is stored as 0. Focus moves to the sound slider, so a mouse click and the d-pad end in
		/// the same focus state. The new level goes to SoundInterface before the navigate sound
		/// plays.
		/// </summary>
		private void SoundLeftArrowButton_HandleMouseClick(ButtonActionable btn)
		{
			MusicSlider.SetFocus(false);
			SoundSlider.SetFocus(true);
			screenManager.game.preferences.SFXVolume -= 0.1f;
			if (screenManager.game.preferences.SFXVolume <= 0.0f)
			{
				screenManager.game.preferences.SFXVolume = 0.0f;
			}

			SoundInterface.SetSFXVolume(screenManager.game.preferences.SFXVolume);
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
		}

		/// <summary>
		/// Raises the effect volume by 0.1 and clamps it at 1; for example, 0.95 becomes 1.05 and
		/// is stored as 1.0.
		/// </summary>
		private void SoundRightArrowButton_HandleMouseClick(ButtonActionable btn)
		{
			MusicSlider.SetFocus(false);
			SoundSlider.SetFocus(true);
			screenManager.game.preferences.SFXVolume += 0.1f;
			if (screenManager.game.preferences.SFXVolume >= 1.0f)
			{
				screenManager.game.preferences.SFXVolume = 1.0f;
			}

			SoundInterface.SetSFXVolume(screenManager.game.preferences.SFXVolume);
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
		}

		/// <summary>
		/// Music versions of the two steps above, with the same 0.1 step and 0-to-1 clamp, applied
		/// through SetMusicVolume. Focus moves to the music slider.
		/// </summary>
		private void MusicLeftArrowButton_HandleMouseClick(ButtonActionable btn)
		{
			SoundSlider.SetFocus(false);
			MusicSlider.SetFocus(true);
			screenManager.game.preferences.MusicVolume -= 0.1f;
			if (screenManager.game.preferences.MusicVolume <= 0.0f)
			{
				screenManager.game.preferences.MusicVolume = 0.0f;
			}
			SoundInterface.SetMusicVolume(screenManager.game.preferences.MusicVolume);
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
		}

		private void MusicRightArrowButton_HandleMouseClick(ButtonActionable btn)
		{
			SoundSlider.SetFocus(false);
			MusicSlider.SetFocus(true);
			screenManager.game.preferences.MusicVolume += 0.1f;
			if (screenManager.game.preferences.MusicVolume >= 1.0f)
			{
				screenManager.game.preferences.MusicVolume = 1.0f;
			}
			SoundInterface.SetMusicVolume(screenManager.game.preferences.MusicVolume);
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
		}

		/// <summary>
		/// Closes the sound panel from either slider. It restores the options heading, returns
		/// focus to VolumeButton, re-enables the main column, and hides all six slider widgets.
		/// </summary>
		private void SoundSlider_Handle_B(ButtonActionable btn)
		{ 
			CurrentText = OptionsTextTexture; 
			VolumeButton.SetFocus(true); 
			VolumeButton.SetEnabled(true); 
			ControllerButton.SetEnabled(true); 
			BackButton.SetEnabled(true);
			VideoButton.SetEnabled(true);


			SoundLeftArrowButton.SetEnabled(false);
			SoundLeftArrowButton.SetVisible(false);
			SoundSlider.SetFocus(false);
			SoundSlider.SetEnabled(false);
			SoundSlider.SetVisible(false);
			SoundRightArrowButton.SetEnabled(false);
			SoundRightArrowButton.SetVisible(false);
			MusicLeftArrowButton.SetEnabled(false);
			MusicLeftArrowButton.SetVisible(false);
			MusicSlider.SetFocus(false);
			MusicSlider.SetEnabled(false);
			MusicSlider.SetVisible(false);
			MusicRightArrowButton.SetEnabled(false);
			MusicRightArrowButton.SetVisible(false);
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonCancel);
		}

		/// <summary>
		/// Pad, stick and keyboard left and right reuse the caps' click handlers, so every input
		/// path shares one step size and one clamp.
		/// </summary>
		private void SoundSlider_Handle_DpadRight(ButtonActionable btn)
		{
			SoundRightArrowButton_HandleMouseClick(btn);
		}
		private void SoundSlider_Handle_DpadLeft(ButtonActionable btn)
		{
			SoundLeftArrowButton_HandleMouseClick(btn);
		}

		/// <summary>
		/// Moves focus down from effects to music; MusicSlider_HandleArrowUp does the reverse.
		/// Focus does not wrap past either end.
		/// </summary>
		private void SoundSlider_Handle_ArrowDown(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			SoundSlider.SetFocus(false);
			MusicSlider.SetFocus(true);
		}

		private void MusicSlider_Handle_DpadRight(ButtonActionable btn)
		{
			MusicRightArrowButton_HandleMouseClick(btn);
		}
		private void MusicSlider_Handle_DpadLeft(ButtonActionable btn)
		{
			MusicLeftArrowButton_HandleMouseClick(btn);
		}
		private void MusicSlider_HandleArrowUp(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			MusicSlider.SetFocus(false);
			SoundSlider.SetFocus(true);
		}
		#endregion


		#region PC invert Y

		/// <summary>
		/// Toggles PadInvertY in the shared preferences. The checkbox shows the change at once, but
		/// it is written to file only by a later SavePreferences. Focus is set here because a click
		/// can arrive while invert-X has focus.
		/// </summary>
		private void FlipY_Handle_A(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
			GamePadFlipXButton.SetFocus(false);
			GamePadFlipYButton.SetFocus(true);
			if(screenManager.game.preferences.PadInvertY == true)
			{
				screenManager.game.preferences.PadInvertY = false;
			}
			else
			{
				screenManager.game.preferences.PadInvertY = true;
			}
			
		}

		/// <summary>
		/// Closes the controller panel for both flip buttons and restores the main column with
		/// focus back on ControllerButton.
		/// </summary>
		private void FlipY_Handle_B(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonCancel);
			GamePadFlipYButton.SetFocus(false);
			GamePadFlipYButton.SetEnabled(false);
			GamePadFlipYButton.SetVisible(false);
			GamePadFlipXButton.SetFocus(false);
			GamePadFlipXButton.SetEnabled(false);
			GamePadFlipXButton.SetVisible(false);

			DifficultyButton.SetEnabled(true);
			VolumeButton.SetEnabled(true);
			ControllerButton.SetEnabled(true);
			BackButton.SetEnabled(true);
			VideoButton.SetEnabled(true);

			ControllerButton.SetFocus(true);
			CurrentText = OptionsTextTexture;
		}

		/// <summary>
		/// Moves focus down from invert-Y to invert-X; FlipX_Handle_DpadUp moves it back.
		/// </summary>
		private void FlipY_Handle_DpadDown(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			GamePadFlipYButton.SetFocus(false);
			GamePadFlipXButton.SetFocus(true);
		}

		/// <summary>
		/// Same toggle for PadInvertX, moving focus onto the invert-X button.
		/// </summary>
		private void FlipX_Handle_A(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
			GamePadFlipYButton.SetFocus(false);
			GamePadFlipXButton.SetFocus(true);
			if(screenManager.game.preferences.PadInvertX == true)
			{
				screenManager.game.preferences.PadInvertX = false;
			}
			else
			{
				screenManager.game.preferences.PadInvertX = true;
			}
			
		}

		private void FlipX_Handle_DpadUp(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			GamePadFlipXButton.SetFocus(false);
			GamePadFlipYButton.SetFocus(true);
		}
		#endregion

		#region Video

		/// <summary>
		/// The Video button moves focus along its Up/Down links like the other main buttons.
		/// </summary>
		private void VideoButton_HandleDpadUp(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			VideoButton.SetFocus(false);
			VideoButton.Up.SetFocus(true);
		}

		private void VideoButton_HandleDpadDown(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			VideoButton.SetFocus(false);
			VideoButton.Down.SetFocus(true);
		}

		/// <summary>
		/// Opens the video panel. Like the controller panel, it first disables every listed button,
		/// then re-enables Back and shows the unfocused fullscreen toggle and the list box.
		/// </summary>
		private void VideoButton_Handle_A(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
			HideSoundSliders();
			
			foreach (ButtonActionable b in actionButtons)
			{
				b.SetFocus(false);
				b.SetEnabled(false);
			
			}

			BackButton.SetEnabled(true);
			VideoButton.SetFocus(false);
			FullscreenButton.SetEnabled(true);
			FullscreenButton.SetVisible(true);
			FullscreenButton.SetFocus(false);
			CurrentText = VideoTextTexture;

			listBox.enabled = true;
			listBox.visable = true;

			// This local collection hides the modes field. Its filter is tighter than the one in
			// GetDisplayModes: 32- or 24-bit BGR formats, at least 1024 by 720, and exactly 60 Hz.
			DisplayModeCollection modes = GraphicsAdapter.DefaultAdapter.SupportedDisplayModes;

			foreach (DisplayMode mode in modes)
			{
				DisplayMode temp = mode;
				if(mode.Format == SurfaceFormat.Bgr32 || mode.Format == SurfaceFormat.Bgr24)
				{
					// For example, 1280 by 720 at 60 Hz in Bgr32 is listed as 1280 X 720, while
					// 800 by 600, or 1920 by 1080 at 75 Hz, is skipped. Each item carries its
					// DisplayMode, which Handle_List_Box casts back.
					if (mode.Width > 1023 && mode.Height > 719 && mode.RefreshRate == 60) 
					{
						listBox.AddItem(mode.Width.ToString() + " X " + mode.Height.ToString(), temp);
					}
				}

			}
		
		}

		/// <summary>
		/// Clears focus on every listed button, focuses the toggle, and flips
		/// preferences.FullScreen. It then re-initialises graphics at the current viewport size
		/// with the new flag; the two branches differ only in the stored value.
		/// </summary>
		private void FullScreen_Handle_LeftClick(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
			foreach (ButtonActionable ba in actionButtons)
			{
				ba.SetFocus(false);
			}

			FullscreenButton.SetFocus(true);
			if(screenManager.game.preferences.FullScreen == true)
			{
				screenManager.game.preferences.FullScreen = false;
				Viewport vp = screenManager.graphicsDevice.Viewport;
				StaticUtilities.InitGraphicsMode(vp.Width, screenManager.graphicsDevice.Viewport.Height, screenManager.game.preferences.FullScreen, screenManager.game.graphics);
			}
			else
			{
				screenManager.game.preferences.FullScreen = true;
				Viewport vp = screenManager.graphicsDevice.Viewport;
				StaticUtilities.InitGraphicsMode(vp.Width, screenManager.graphicsDevice.Viewport.Height, screenManager.game.preferences.FullScreen, screenManager.game.graphics);
			}
		}

		/// <summary>
		/// Down from the toggle enters the resolution chain at VideoMode1. The toggle has no up
		/// handler.
		/// </summary>
		private void FullScreen_Handle_Down_Arrow(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			FullscreenButton.SetFocus(false);
			FullscreenButton.Down.SetFocus(true);
		}

		/// <summary>
		/// Up and down on a resolution button follow the chain links set at the end of Load.
		/// </summary>
		private void VideoMode1_Handle_DpadDown(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			VideoMode1.SetFocus(false);
			VideoMode1.Down.SetFocus(true);
		}
		private void VideoMode1_Handle_DpadUp(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			VideoMode1.SetFocus(false);
			VideoMode1.Up.SetFocus(true);
		}

		/// <summary>
		/// Shared B handler for the fullscreen toggle and the four fixed resolution buttons: hides
		/// them all and the resolution list box, re-enables the main column and gives focus to
		/// VideoButton.
		/// </summary>
		private void VideoMode1_Handle_B(ButtonActionable btn)
		{

			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonCancel);
			listBox.enabled = false;
			listBox.visable = false;
			DifficultyButton.SetEnabled(true);
			VolumeButton.SetEnabled(true);
			BackButton.SetEnabled(true);
			ControllerButton.SetEnabled(true);
			VideoButton.SetEnabled(true);
			VideoButton.SetFocus(true);
			VideoMode1.SetFocus(false);
			VideoMode1.SetEnabled(false);
			VideoMode1.SetVisible(false);
			VideoMode2.SetFocus(false);
			VideoMode2.SetEnabled(false);
			VideoMode2.SetVisible(false);
			VideoMode3.SetFocus(false);
			VideoMode3.SetEnabled(false);
			VideoMode3.SetVisible(false);
			VideoMode4.SetFocus(false);
			VideoMode4.SetEnabled(false);
			VideoMode4.SetVisible(false);
			FullscreenButton.SetFocus(false);
			FullscreenButton.SetEnabled(false);
			FullscreenButton.SetVisible(false);
			CurrentText = OptionsTextTexture;
			
		}

		/// <summary>
		/// Clears focus on all listed buttons, focuses this one, stores 1280 by 720 in the
		/// preferences, and applies it with the current fullscreen flag. The stored size reaches
		/// the file only through a later SavePreferences.
		/// </summary>
		private void VideoMode1_Handle_A(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
			foreach (ButtonActionable ba in actionButtons)
			{
				ba.SetFocus(false);
			}

			VideoMode1.SetFocus(true);
			screenManager.game.preferences.ScreenWidth = 1280;
			screenManager.game.preferences.ScreenHeight = 720;
			StaticUtilities.InitGraphicsMode(1280, 720, screenManager.game.preferences.FullScreen, screenManager.game.graphics);
			
		}

		private void VideoMode2_Handle_DpadDown(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			VideoMode2.SetFocus(false);
			VideoMode2.Down.SetFocus(true);
		}
		private void VideoMode2_Handle_DpadUp(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			VideoMode2.SetFocus(false);
			VideoMode2.Up.SetFocus(true);
		}

		/// <summary>
		/// Same steps as VideoMode1_Handle_A, for 1920 by 1080.
		/// </summary>
		private void VideoMode2_Handle_A(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
			foreach (ButtonActionable ba in actionButtons)
			{
				ba.SetFocus(false);
			}

			VideoMode2.SetFocus(true);
			screenManager.game.preferences.ScreenWidth = 1920;
			screenManager.game.preferences.ScreenHeight = 1080;
			StaticUtilities.InitGraphicsMode(1920, 1080, screenManager.game.preferences.FullScreen, screenManager.game.graphics);
			
		}

		private void VideoMode3_Handle_DpadDown(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			VideoMode3.SetFocus(false);
			VideoMode3.Down.SetFocus(true);
		}
		private void VideoMode3_Handle_DpadUp(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			VideoMode3.SetFocus(false);
			VideoMode3.Up.SetFocus(true);
		}

		/// <summary>
		/// Same steps as VideoMode1_Handle_A, for 1280 by 960.
		/// </summary>
		private void VideoMode3_Handle_A(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
			foreach (ButtonActionable ba in actionButtons)
			{
				ba.SetFocus(false);
			}

			VideoMode3.SetFocus(true);
			screenManager.game.preferences.ScreenWidth = 1280;
			screenManager.game.preferences.ScreenHeight = 960;
			StaticUtilities.InitGraphicsMode(1280, 960, screenManager.game.preferences.FullScreen, screenManager.game.graphics);
			
		}

		private void VideoMode4_Handle_DpadUp(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			VideoMode4.SetFocus(false);
			VideoMode4.Up.SetFocus(true);
		}

		/// <summary>
		/// Same steps as VideoMode1_Handle_A, for 1024 by 768.
		/// </summary>
		private void VideoMode4_Handle_A(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
			foreach (ButtonActionable ba in actionButtons)
			{
				ba.SetFocus(false);
			}

			VideoMode4.SetFocus(true);
			screenManager.game.preferences.ScreenWidth = 1024;
			screenManager.game.preferences.ScreenHeight = 768;
			StaticUtilities.InitGraphicsMode(1024, 768, screenManager.game.preferences.FullScreen, screenManager.game.graphics);
			
		}

		#endregion


		/// <summary>
		/// Hovering moves focus: every listed button loses focus and the hovered one gains it, so
		/// keyboard focus follows the mouse. Only the five main buttons and the two difficulty
		/// choices are wired to it.
		/// </summary>
		void Handle_MouseOver(ButtonActionable btn)
		{
			foreach (ButtonActionable b in actionButtons)
			{
				b.SetFocus(false);
			}

			btn.SetFocus(true);

			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
		}

		/// <summary>
		/// The object is the DisplayMode stored with the item in VideoButton_Handle_A; a value of
		/// any other type makes the cast throw. The mode's size is stored in the preferences and
		/// applied with the current fullscreen flag.
		/// </summary>
		void Handle_List_Box(object o)
		{
			DisplayMode mode = (DisplayMode)o;
			screenManager.game.preferences.ScreenWidth = mode.Width;
			screenManager.game.preferences.ScreenHeight = mode.Height;
			StaticUtilities.InitGraphicsMode(mode.Width, mode.Height, screenManager.game.preferences.FullScreen, screenManager.game.graphics);
		}

		/// <summary>
		/// Closes the video panel from the list box. It hides the list box and the fullscreen
		/// toggle, restores the main column, and puts focus on Back. The VideoMode buttons are left
		/// as they are; VideoMode1_Handle_B is the handler that hides them.
		/// </summary>
		void Handle_List_Box_B()
		{
			CurrentText = OptionsTextTexture;
			listBox.enabled = false;
			listBox.visable = false;
			FullscreenButton.SetEnabled(false);
			FullscreenButton.SetVisible(false);
			FullscreenButton.SetFocus(false);
			DifficultyButton.SetEnabled(true);
			VolumeButton.SetFocus(false);
			VolumeButton.SetEnabled(true);
			ControllerButton.SetFocus(false);
			ControllerButton.SetEnabled(true);
			BackButton.SetEnabled(true);
			BackButton.SetFocus(true);
			VideoButton.SetEnabled(true);
			VideoButton.SetFocus(false);
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
		}

		#region Difficulty

		/// <summary>
		/// Moves focus down from Difficulty to Volume by naming VolumeButton directly;
		/// DifficultyButton.Down points to the same button.
		/// </summary>
		private void Diff_Handle_Down(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			DifficultyButton.SetFocus(false);
			VolumeButton.SetFocus(true);
		}

		/// <summary>
		/// Opens the difficulty choices. It sets showMode so Draw adds the caption, shows both
		/// choices with focus on Beginner, and disables Difficulty, Volume, Controller and Video.
		/// Back is left as it was.
		/// </summary>
		private void Diff_Handle_A(ButtonActionable btn)
		{
			showMode = true;
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
			BeginnerButton.SetVisible(true);
			BeginnerButton.SetEnabled(true);
			BeginnerButton.SetFocus(true);
			NormalButton.SetVisible(true);
			NormalButton.SetEnabled(true);
			DifficultyButton.SetFocus(false);
			DifficultyButton.SetEnabled(false);
			VolumeButton.SetEnabled(false);
			VolumeButton.SetFocus(false);
			ControllerButton.SetEnabled(false);
			ControllerButton.SetFocus(false);
			VideoButton.SetEnabled(false);
			VideoButton.SetFocus(false);





		}

		/// <summary>
		/// Moves focus down from Beginner to Normal; Normal_Handle_Up moves it back.
		/// </summary>
		private void Beginner_Handle_Down(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			BeginnerButton.SetFocus(false);
			NormalButton.SetFocus(true);
		}

		/// <summary>
		/// Stores 0.5 as the difficulty and saves at once. The caption check in Draw compares
		/// against this exact value.
		/// </summary>
		private void Beginner_Handle_A(ButtonActionable btn)
		{
			StaticUtilities.GetGame().preferences.Difficulty = 0.5f;
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
			SavePreferences();

		}

		/// <summary>
		/// B handler for both choices. It clears showMode, hides both choices, and restores the
		/// main column with focus on Difficulty. A difficulty chosen before this has already been
		/// saved.
		/// </summary>
		private void Beginner_Handle_B(ButtonActionable btn)
		{
			showMode = false;
			BeginnerButton.SetFocus(false);
			BeginnerButton.SetEnabled(false);
			NormalButton.SetFocus(false);
			NormalButton.SetEnabled(false);
			BeginnerButton.SetVisible(false);
			NormalButton.SetVisible(false);
			DifficultyButton.SetEnabled(true);
			DifficultyButton.SetFocus(true);
			VolumeButton.SetFocus(false);
			VolumeButton.SetEnabled(true); 
			ControllerButton.SetEnabled(true); 
			VideoButton.SetEnabled(true);
		}

		private void Normal_Handle_Up(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
			NormalButton.SetFocus(false);
			BeginnerButton.SetFocus(true);
		}

		/// <summary>
		/// Stores 1.0 as the difficulty and saves at once; any value other than 0.5 shows the
		/// normal caption.
		/// </summary>
		private void Normal_Handle_A(ButtonActionable btn)
		{
			SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
			StaticUtilities.GetGame().preferences.Difficulty = 1.0f;
			SavePreferences();
		}
		#endregion


		/// <summary>
		/// IActionListener callback; it takes no action here.
		/// </summary>
		public void CallBack(IActionEvent e)
		{
		}
	}
}
