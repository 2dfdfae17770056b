/*
 * Turns mouse, keyboard and gamepad input into orbit and zoom moves on one Camera, once per frame
 * from Update. A right-button mouse drag orbits at a speed set by the cursor's offset from the
 * viewport center, held keys ramp their step up the longer they are held, and gamepad sticks and
 * triggers add steps scaled by frame time. Zoom requests pass through ZoomIn and ZoomOut, which
 * stop further steps past fixed distance limits.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

class CameraControler {
    public const float MAXZOOMIN = 15000.0f;
    public const float MAXZOOMOUT = 35610.0f;
    public bool MouseLook;
    Camera camera;
    ColonyDefense.Preferences prefs;
    InputManager input;
    /// <summary>
    /// Per-direction ramps: each grows by a tenth of the frame's seconds while its key is held,
    /// caps at 0.1 and drops to zero on release.
    /// </summary>
    float KeyBufferUp, KeyBufferDown;
    float KeyBufferLeft, KeyBufferRight;
    float KeyBufferRotateLeft, KeyBufferRotateRight;
    float KeyBufferIn, KeyBufferOut;
    float gameTimeSeconds;

    float InvertY = 1.0f;
    float InvertX = 1.0f;

    /// <summary>
    /// Shapes the left stick's values; it must be set before Update, which evaluates it every
    /// frame.
    /// </summary>
    public Microsoft.Xna.Framework.Curve curve;

    public CameraControler(ref Camera _camera, ref InputManager _input) {
        camera = _camera;
        input = _input;
    }

    public void Update(ref GameTime gameTime) {
        gameTimeSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
        // This is the frame's milliseconds times 1.5, e.g. a 16 ms frame gives 24, taking at least
        // 1 ms so a frame with no whole millisecond divides by no zero. Gamepad values are divided
        // by it.
        float opTime = MathHelper.Max(gameTime.ElapsedGameTime.Milliseconds, 1f) * 1.5f;
        float mouseRotSpeed = 2.0f * (float)gameTime.ElapsedGameTime.TotalSeconds;

        // A positive Zoom amount moves toward the target, so ZoomOut is given a negative one,
        // backing off 5% of the distance per wheel notch.
        if (input.MouseWheel == -1f) {
            ZoomOut(-0.05f);
        }

        if (input.MouseWheel == 1f) {
            ZoomIn(0.05f);
        }

        if (input.IsMouseDown(InputManager.MouseButtonType.Right))
        {
            // The step scales with the cursor's offset as a fraction of half the width: on a
            // 1280-wide viewport at x 320 with a 16 ms frame, -0.032 * 320 / 640 gives -0.016
            // radians. Both sides share the formula, whose sign follows the offset, and the exact
            // center makes no turn.
            if (input.MouseX < camera.graphicsDevice.Viewport.Width / 2)
            {
                //MouseLook
                camera.Orbit(Vector3.Up, -mouseRotSpeed * (camera.graphicsDevice.Viewport.Width/2 - input.MouseX) / (camera.graphicsDevice.Viewport.Width / 2));
            }
            if (input.MouseX > camera.graphicsDevice.Viewport.Width / 2)
            {
                //MouseLook
                camera.Orbit(Vector3.Up, -mouseRotSpeed * (camera.graphicsDevice.Viewport.Width / 2 - input.MouseX) / (camera.graphicsDevice.Viewport.Width / 2));
            }
            if (input.MouseY < camera.graphicsDevice.Viewport.Height / 2)
            {
                //MouseLook
                camera.Orbit(Vector3.Right, mouseRotSpeed * (camera.graphicsDevice.Viewport.Height / 2 - input.MouseY) / (camera.graphicsDevice.Viewport.Height / 2));
            }
            if (input.MouseY > camera.graphicsDevice.Viewport.Height / 2)
            {
                //MouseLook
                camera.Orbit(Vector3.Right, mouseRotSpeed * (camera.graphicsDevice.Viewport.Height / 2 - input.MouseY) / (camera.graphicsDevice.Viewport.Height / 2));
            }
        }

        if (input.IsKeyDown(Keys.Up) || input.IsKeyDown(Keys.W)) {
            // Held for one second the ramp reaches its 0.1 cap, so the orbit starts slow and
            // settles at 0.1 radians per frame.
            KeyBufferUp += gameTimeSeconds * 0.1f;
            if (KeyBufferUp > 0.1f)
                KeyBufferUp = 0.1f;

            camera.Orbit(Vector3.Right, KeyBufferUp);
        }
        else
            KeyBufferUp = 0.0f;
        if (input.IsKeyDown(Keys.Down) || input.IsKeyDown(Keys.S)) {
            KeyBufferDown += gameTimeSeconds * 0.1f;
            if (KeyBufferDown > 0.1f)
                KeyBufferDown = 0.1f;

            camera.Orbit(Vector3.Right, -KeyBufferDown);
        }
        else
            KeyBufferDown = 0.0f;

        if (input.IsKeyDown(Keys.Left) || input.IsKeyDown(Keys.A)) {
            KeyBufferLeft += gameTimeSeconds * 0.1f;
            if (KeyBufferLeft > 0.1f)
                KeyBufferLeft = 0.1f;

            camera.Orbit(Vector3.Up, -KeyBufferLeft);
        }
        else
            KeyBufferLeft = 0.0f;
        if (input.IsKeyDown(Keys.Right) || input.IsKeyDown(Keys.D)) {
            KeyBufferRight += gameTimeSeconds * 0.1f;
            if (KeyBufferRight > 0.1f)
                KeyBufferRight = 0.1f;

            camera.Orbit(Vector3.Up, KeyBufferRight);
        }
        else
            KeyBufferRight = 0.0f;

        if (input.IsKeyDown(Keys.Q)) {
            KeyBufferRotateLeft += gameTimeSeconds * 0.1f;
            if (KeyBufferRotateLeft > 0.1f)
                KeyBufferRotateLeft = 0.1f;

            camera.Orbit(Vector3.Forward, KeyBufferRotateLeft);
        }
        else
            KeyBufferRotateLeft = 0.0f;
        if (input.IsKeyDown(Keys.E)) {
            KeyBufferRotateRight += gameTimeSeconds * 0.1f;
            if (KeyBufferRotateRight > 0.1f)
                KeyBufferRotateRight = 0.1f;

            camera.Orbit(Vector3.Forward, -KeyBufferRotateRight);
        }
        else
            KeyBufferRotateRight = 0.0f;

        if (input.IsKeyDown(Keys.Z)) {
            // The same ramp used as a zoom fraction, capping at 10% of the distance per frame.
            KeyBufferIn += gameTimeSeconds * 0.1f;
            if (KeyBufferIn > 0.1f)
                KeyBufferIn = 0.1f;

            ZoomIn(KeyBufferIn);
        }
        else
            KeyBufferIn = 0.0f;
        if (input.IsKeyDown(Keys.X)) {
            KeyBufferOut += gameTimeSeconds * 0.1f;
            if (KeyBufferOut > 0.1f)
                KeyBufferOut = 0.1f;
            
            ZoomOut(-KeyBufferOut);
        }
        else
            KeyBufferOut = 0.0f;

        
        /////////////gamepad
        prefs = ColonyDefense.StaticUtilities.GetGame().preferences;

        // Preferences are fetched anew each frame, so a changed invert setting applies on the next
        // frame; -1 flips the axis.
        InvertY = prefs.PadInvertY ? -1.0f : 1.0f;
        InvertX = prefs.PadInvertX ? -1.0f : 1.0f;

        float rY = curve.Evaluate(input.LeftStickValue(1).Y);
        float rX = curve.Evaluate(input.LeftStickValue(1).X);
        // Stick and trigger values are divided by opTime, e.g. 24 for a 16 ms frame, so a value of
        // 0.5 turns about 0.021 radians; the right stick's X rolls about the forward axis.
        camera.Orbit(Vector3.UnitX, (rY * InvertY) / opTime);
        camera.Orbit(Vector3.UnitY, (rX * InvertX) / opTime);
        camera.Orbit(Vector3.UnitZ, (input.RightStickValue(1).X) / opTime);
        ZoomIn(input.RightTriggerValue(1) / opTime);
        ZoomOut((input.LeftTriggerValue(1) / opTime) * -1f);

        camera.Update();
    }

    void ZoomIn(float zoomAmount) {
        // The limit is checked before the step, so a step may pass it: at 15500, a 0.1 zoom lands
        // at 13950, and zooming in then stops.
        if (camera.Distance > MAXZOOMIN)
            camera.Zoom(zoomAmount);
    }

    void ZoomOut(float zoomAmount) {
        if (camera.Distance < MAXZOOMOUT)
            camera.Zoom(zoomAmount);
    }
}
