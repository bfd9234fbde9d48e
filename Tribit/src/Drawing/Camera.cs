/*
 * Keeps the camera and lens settings and, on each Update, combines them into one view-projection
 * matrix exposed as CameraAndPerspective. Setters only change fields and return the same camera so
 * calls can be chained; the matrix stays stale until Update is called again.
 */
using System.Numerics;

namespace Tribit.Drawing
{
    public class Camera
    {
        float fieldOfView;
        float aspectRatio;
        float nearPlaneDistance;
        float farPlaneDistance;
        Vector3 cameraPosition;
        Vector3 cameraTarget;
        Vector3 cameraUpVector;
        float scale;

        public Matrix4x4 CameraAndPerspective { get; private set; }

        public Camera()
        {
            this.fieldOfView = 1.36136f; // 78° in radians
            this.aspectRatio = 4/5f;            
            this.nearPlaneDistance = 0.001f;
            this.farPlaneDistance = 1f;

            this.cameraPosition = new Vector3(0, 0, -10);
            this.cameraTarget = Vector3.Zero;
            this.cameraUpVector = Vector3.UnitY;
            this.scale = 1;
        }

        public void Update()
        {
            var projection = Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance);
            var view = Matrix4x4.CreateLookAt(cameraPosition, cameraTarget, cameraUpVector);

            // Row-vector order: view first, then depth squeezed to a hundredth, then perspective,
            // then uniform scale. Example: a point 10 units in front lands at view depth 0.1,
            // inside the 0.001 to 1 near/far range, so depths up to 100 units stay visible.
            this.CameraAndPerspective =
                view
                * Matrix4x4.CreateScale(1, 1, 0.01f)
                * projection
                * Matrix4x4.CreateScale(scale);
        }

        public Camera SetPosition(float x, float y, float z)
        {
            this.cameraPosition = new Vector3(x, y, z);
            return this;
        }
        public Camera Move(float x, float y, float z)
        {
            this.cameraPosition += new Vector3(x, y, z);
            return this;
        }

        public Camera SetPosition(Vector3 pos)
        {
            this.cameraPosition = pos;
            return this;
        }

        public Camera SetTarget(float x, float y, float z)
        {
            this.cameraTarget = new Vector3(x, y, z);
            return this;
        }

        public Camera SetFieldOfView(float fieldOfView)
        {
            // CreatePerspectiveFieldOfView rejects angles at or above pi or at or below zero, so
            // the value is clamped into 0.01..3.14.
            if (fieldOfView > 3.14f)
                fieldOfView = 3.14f;
            if (fieldOfView < 0.01f)
                fieldOfView = 0.01f;
            this.fieldOfView = fieldOfView;
            return this;
        }

        public Camera SetScale(float scale)
        {
            if (scale <= 0.01f)
                scale = 0.01f;
            this.scale = scale;
            return this;
        }
    }
}
