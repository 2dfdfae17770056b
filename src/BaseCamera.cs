using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

#region CameraType
/// <summary>
/// The type of camera; FirstPerson is a standard
/// 3d environment, ArcBall revolves around the
/// target, and FreeFlight flys in a certain
/// vector direction.
/// </summary>
public enum CameraTypes
{
    /// <summary>
    /// Declaration order fixes the underlying values 0, 1 and 2.
    /// </summary>
    FirstPerson,
    ArcBall,
    FreeFlight
};
#endregion

#region ICamera
/// <summary>
/// ICamera interface.  Base methods for expanding
/// this to multiple camera types.
/// </summary>
interface ICamera
{
    /// <summary>
    /// Camera contract; Up is read-only, so it is presumably derived from Rotation by the
    /// implementation.
    /// </summary>
    CameraTypes CameraType { get; set; }
    Vector3 Position { get; set; }
    Vector3 Target { get; set; }
    float FieldOfView { get; set; }
    float AspectRatio { get; set; }
    float NearClip { get; set; }
    float FarClip { get; set; }

    /// <summary>
    /// Projection and View are read-only and follow from the settable properties above.
    /// </summary>
    Matrix Projection { get; }
    Matrix View { get; }

    Quaternion Rotation { get; set; }
    Vector3 Up { get; }

}
#endregion
