// Stand-in for Adventure Creator's cameras: MainCamera, _Camera, CursorInfluenceCamera and GameCamera2D (CustomCamera2D in src/AC derives from it) (AC stand-in; see README).
using UnityEngine;

namespace AC
{
    // Any AC camera: the Camera component it drives.
    public partial class _Camera : MonoBehaviour
    {
        public Transform target;
        public bool targetIsPlayer = true;
        Camera _camera;

        public Camera Camera
        {
            get
            {
                if (_camera == null) _camera = GetComponent<Camera>();
                return _camera;
            }
        }

        protected Transform Target
        {
            get
            {
                if (targetIsPlayer && KickStarter.player != null) return KickStarter.player.transform;
                return target;
            }
        }
    }

    public partial class CursorInfluenceCamera : _Camera
    {
    }

    // A 2D camera following its target with an offset, held between limits when limited, or fixed on an axis when locked; the position is snapped to units when snapping.
    public partial class GameCamera2D : CursorInfluenceCamera
    {
        public bool lockHorizontal;
        public bool lockVertical;
        public bool limitHorizontal;
        public bool limitVertical;
        public float[] constrainHorizontal = new float[2];
        public float[] constrainVertical = new float[2];
        public Vector2 afterOffset;
        public float dampSpeed;
        public bool doSnapping;
        public float unitSnap = 0.1f;
        protected Vector3 originalPosition;

        protected virtual void Awake()
        {
            originalPosition = transform.position;
        }

        protected virtual void Start()
        {
            MoveCameraInstant();
        }

        // Where the followed target puts the camera (unlocked axes), within the limits.
        Vector3 GetDesiredPosition()
        {
            Vector3 pos = originalPosition;
            Transform t = Target;
            if (t != null)
            {
                if (!lockHorizontal) pos.x = t.position.x + afterOffset.x;
                if (!lockVertical) pos.y = t.position.y + afterOffset.y;
            }
            if (limitHorizontal) pos.x = Mathf.Clamp(pos.x, constrainHorizontal[0], constrainHorizontal[1]);
            if (limitVertical) pos.y = Mathf.Clamp(pos.y, constrainVertical[0], constrainVertical[1]);
            return pos;
        }

        public void MoveCameraInstant()
        {
            originalPosition = GetDesiredPosition();
            SetProjection();
        }

        // The offset from originalPosition to the nearest snapped position (zero when not snapping).
        protected Vector2 GetSnapOffset()
        {
            if (!doSnapping || unitSnap <= 0f) return Vector2.zero;
            float x = Mathf.Round(originalPosition.x / unitSnap) * unitSnap - originalPosition.x;
            float y = Mathf.Round(originalPosition.y / unitSnap) * unitSnap - originalPosition.y;
            return new Vector2(x, y);
        }

        protected virtual void SetProjection()
        {
            Vector2 snap = GetSnapOffset();
            transform.position = originalPosition + new Vector3(snap.x, snap.y, 0f);
        }

        void LateUpdate()
        {
            Vector3 desired = GetDesiredPosition();
            originalPosition = dampSpeed > 0f ? Vector3.Lerp(originalPosition, desired, Mathf.Clamp01(dampSpeed * Time.deltaTime)) : desired;
            SetProjection();
        }
    }

    // The scene's main camera: it takes the position of the active AC camera, plus any shake.
    public partial class MainCamera : MonoBehaviour
    {
        public _Camera attachedCamera;
        float shakeIntensity, shakeDuration, shakeTime;
        Vector3 shakeOffset;

        public Camera Camera { get { return GetComponent<Camera>(); } }

        // Shakes for the duration, the offset shrinking from the intensity to nothing.
        public void Shake(float intensity, float duration)
        {
            shakeIntensity = intensity;
            shakeDuration = duration;
            shakeTime = duration;
        }

        void LateUpdate()
        {
            Vector3 basePos = transform.position - shakeOffset;
            if (attachedCamera != null && attachedCamera.transform != transform)
            {
                basePos = attachedCamera.transform.position;
            }
            shakeOffset = Vector3.zero;
            if (shakeTime > 0f)
            {
                shakeTime = Mathf.Max(0f, shakeTime - Time.deltaTime);
                float amount = shakeIntensity * 0.01f * (shakeDuration > 0f ? shakeTime / shakeDuration : 0f);
                shakeOffset = new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0f);
            }
            transform.position = basePos + shakeOffset;
        }
    }
}
