/*
 * Holds an object's position, rotation and uniform scale in 3D space, starting at the origin with
 * no rotation and scale 1. Rotate keeps running yaw, pitch and roll totals and rebuilds the
 * quaternion from them on each call, and Translate moves along the resulting rotated axes.
 * Assigning Rotation directly leaves those totals unchanged, so the next Rotate rebuilds from the
 * old totals and replaces the assigned value.
 */
using Microsoft.Xna.Framework;

class Actor
{
    protected float _scale;
    protected Vector3 _position;
    protected Quaternion _rotation;
    protected float yaw;
    protected float pitch;
    protected float roll;

    public Quaternion Rotation
    {
        get
        {
            return _rotation;
        }
        set
        {
            _rotation = value;
        }
    }

    public Vector3 Position
    {
        get
        {
            return _position;
        }
        set
        {
            _position = value;
        }
    }

    public float Scale
    {
        get
        {
            return _scale;
        }
        set
        {
            _scale = value;
        }
    }

    public Actor()
    {
        _position = new Vector3(0, 0, 0);
        _rotation = Quaternion.Identity;
        yaw = 0.0f;
        pitch = 0.0f;
        roll = 0.0f;
        _scale = 1.0f;
    }


    /// <summary>
    /// Angles are in radians and add to the running totals. xRotation feeds yaw about the Y axis,
    /// yRotation pitch about X, and zRotation roll about Z.
    /// </summary>
    public void Rotate(float xRotation, float yRotation, float zRotation)
    {
        yaw += xRotation;
        pitch += yRotation;
        roll += zRotation;

        Quaternion xAxisRotation = Quaternion.CreateFromAxisAngle(new Vector3(0, 1, 0), yaw);
        Quaternion yAxisRotation = Quaternion.CreateFromAxisAngle(new Vector3(1, 0, 0), pitch);
        Quaternion zAxisRotation = Quaternion.CreateFromAxisAngle(new Vector3(0, 0, 1), roll);

        //Finally, combine the results.
        _rotation = xAxisRotation * yAxisRotation * zAxisRotation;
        
    }

    /// <summary>
    /// distance is given in the actor's local frame. For example, after a yaw of pi/2, a distance
    /// of (0, 0, 1) moves the actor by about (1, 0, 0).
    /// </summary>
    public void Translate(Vector3 distance)
    {
        //Translation also takes the rotation into account.
        Vector3 movement = Vector3.Transform(distance, Matrix.CreateFromQuaternion(_rotation));
        _position += movement;
    }



}
