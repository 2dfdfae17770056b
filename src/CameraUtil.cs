/*
 * Holds one Camera in a static field so any code can reach it without passing it around. SetCamera
 * must run before GetPosition or GetCamera, which read whatever was stored last.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using ColonyDefense;

namespace ColonyDefense
{
    public static class CameraUtil
    {
        static Camera camera;

        public static void SetCamera(ref Camera cam)
        {
            camera = cam;
        }

        public static Vector3 GetPosition()
        {
            return camera.Position;
        }

        public static Camera GetCamera()
        {
            return camera;
        }

    }
}
