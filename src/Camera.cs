/*
 * Keeps an orbiting camera's position, target and accumulated rotation, and builds a look-at view
 * and a perspective projection from them. Orbit and Zoom move the position relative to the target
 * and then call Update, so View is current after each move.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ColonyDefense;

public class Camera : ICamera {
    public GraphicsDevice graphicsDevice;

    private Vector3 m_position;
    private Vector3 m_target;
    private float m_distance;
    private CameraTypes m_cameraType;
    private float m_fieldOfView;
    private float m_aspectRatio;
    private float m_nearClip;
    private float m_farClip;
    private Matrix m_projection;
    private Matrix m_view;
    private Quaternion m_Qrotation;
    private Vector3 m_currentRotation;


    public Vector3 Position {
        get { return m_position; }
        set { m_position = value; }
    }

    public Vector3 Target {
        get { return m_target; }
        set { m_target = value; }
    }

    public float Distance {
        get { return Vector3.Distance(m_position, m_target); }
    }

    public CameraTypes CameraType {
        get { return m_cameraType; }
        set { m_cameraType = value; }
    }

    public float FieldOfView {
        get { return m_fieldOfView; }
        set { m_fieldOfView = value; }
    }

    public float AspectRatio {
        get { return m_aspectRatio; }
        set { m_aspectRatio = value; }
    }

    public float NearClip {
        get { return m_nearClip; }
        set { m_nearClip = value; }
    }

    public float FarClip {
        get { return m_farClip; }
        set { m_farClip = value; }
    }

    public Matrix Projection {
        get { return m_projection; }
    }

    public Matrix View {
        get { return m_view; }
    }

    public Quaternion Rotation {
        get { return m_Qrotation; }
        set { m_Qrotation = value; }
    }

    public Vector3 Up {
        // World up turned by the accumulated rotation, so a roll built up by Orbit about the
        // forward axis tilts the view.
        get { return Vector3.Normalize(Vector3.Transform(Vector3.Up, Matrix.CreateFromQuaternion(m_Qrotation))); }
    }

    public Vector3 Forward {
        get { return Vector3.Normalize(m_target - m_position); }
    }

    public Camera(CameraTypes cameraType, ref GraphicsDevice graphics) {
        this.graphicsDevice = graphics;
        m_cameraType = cameraType;
        // Width over height, e.g. a 1280 by 720 viewport gives about 1.78.
        m_aspectRatio = (float)graphics.Viewport.Width / (float)graphics.Viewport.Height;
        m_fieldOfView = MathHelper.PiOver4;
        // Position and target both start at the origin, so a caller has to move one of them before
        // Update, as a look-at view needs two distinct points.
        m_position = new Vector3(0, 0, 0);
        m_target = new Vector3(0, 0, 0);
        m_nearClip = 100;
        m_farClip = 100000;

        // The projection is built only here; later changes through FieldOfView, AspectRatio,
        // NearClip or FarClip do not rebuild it.
        m_projection = Matrix.CreatePerspectiveFieldOfView(m_fieldOfView, m_aspectRatio, m_nearClip, m_farClip);

        m_Qrotation = Quaternion.Identity;
        m_currentRotation = Vector3.Forward;
    }

    public void Update() {
        switch (m_cameraType) {
            case CameraTypes.ArcBall:
                m_view = Matrix.CreateLookAt(m_position, m_target, this.Up);
                break;
            case CameraTypes.FirstPerson:
                break;
            case CameraTypes.FreeFlight:
                break;
        }

        m_view = Matrix.CreateLookAt(m_position, m_target, this.Up);

    }

    [Obsolete]
    public void Orbit_Up(float angle) {
        Vector3 axis = Vector3.UnitX;
        Vector3 res = Vector3.Transform(axis, Matrix.CreateFromQuaternion(m_Qrotation));

        Quaternion rot = Quaternion.CreateFromAxisAngle(res, angle);

        m_position = Vector3.Transform(m_position - m_target, Matrix.CreateFromQuaternion(rot)) + m_target;
        m_Qrotation = Quaternion.Normalize(Quaternion.CreateFromAxisAngle(res, angle) * m_Qrotation);

        this.Update();
        
    }

    public void Orbit(Vector3 axis, float angle) {
        // The axis is given in camera space: turning it by the current rotation makes, say,
        // Vector3.Up mean the camera's own up rather than the world's.
        Vector3 res = Vector3.Transform(axis, Matrix.CreateFromQuaternion(m_Qrotation));

        Quaternion rot = Quaternion.CreateFromAxisAngle(res, angle);

        // Rotates the target-to-camera offset about that axis and adds the target back, keeping
        // the distance unchanged.
        m_position = Vector3.Transform(m_position - m_target, Matrix.CreateFromQuaternion(rot)) + m_target;
        // Pre-multiplying folds the turn into the stored rotation so Up follows it; normalizing
        // keeps repeated products from drifting off unit length.
        m_Qrotation = Quaternion.Normalize(Quaternion.CreateFromAxisAngle(res, angle) * m_Qrotation);

        this.Update();
    }

    public void Zoom(float amount) {
        // Moves the camera by a fraction of its offset to the target: at distance 20000, amount
        // 0.05 moves 1000 closer, giving 19000, while a negative amount backs away.
        Vector3 amt = m_target - m_position;
        Vector3 res = amt * amount;
        m_position = m_position + res;
        this.Update();
    }

}
