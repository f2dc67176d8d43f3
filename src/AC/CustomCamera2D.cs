/*
 * Sets up a pixel-perfect 2D game camera around a fixed 480x270 reference canvas. Start sizes the
 * scroll camera's render texture and scene quad to a bounds sprite, or to the inherited constraint
 * range, then calls UpdateViewport. UpdateViewport records the screen aspect, sets the pixel
 * camera's reference resolution and snap unit, clamps camera travel to the bounds and raises
 * OnAspectChanged. Update repeats that step whenever the screen size changes. The static
 * AspectRatio written there is read by the static helpers, which convert mouse and world positions
 * between screen pixels and the reference canvas.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace AC
{
    public class CustomCamera2D : GameCamera2D
    {
        // custom variables
        public SpriteRenderer Bounds;
        /// <summary>
        /// Last seen screen size; Update compares against it so UpdateViewport runs only on a
        /// change.
        /// </summary>
        private int m_ScreenWidth = 0;
        private int m_ScreenHeight = 0;
        /// <summary>
        /// Starts at exactly 16:9, so the aspect checks report neither wider nor narrower until
        /// UpdateViewport first runs.
        /// </summary>
        private static float AspectRatio = AspectHelper.Aspect16by9;
        /// <summary>
        /// When set, GetNewPosition keeps the current y on frames where the pixel-snapped x has not
        /// moved.
        /// </summary>
        public bool OnlyMoveYOnXChange;

        public static int ReferenceResolutionX
        {
            get { return 480; }
        }

        public static int ReferenceResolutionY
        {
            get { return 270; }
        }

        public static Vector2 ReferenceResolution
        {
            get { return new Vector2(ReferenceResolutionX, ReferenceResolutionY); }
        }

        // cached variables
        private float lastPixelSnappedX = 0f;
        /// <summary>
        /// Fetched on first use and cached in _pixelCam.
        /// </summary>
        private PixelPerfectCamera PixelCam
        {
            get
            {
                if (_pixelCam == null)
                {
                    _pixelCam = GetComponent<PixelPerfectCamera>();
                }
                return _pixelCam;
            }
        
        }
        private PixelPerfectCamera _pixelCam = null;

        public new static float ProjectionSize = 6.75f;

        /// <summary>
        /// Raised at the end of every UpdateViewport, after the aspect and the bounds limits are
        /// updated.
        /// </summary>
        public static event EventManager.Delegate_NoParameters OnAspectChanged;

        // 16:9
        public static bool IsAspectWiderThan16by9()
        {
            return AspectRatio > AspectHelper.Aspect16by9; 
        }

        public static bool IsAspectNarrowerThan16by9()
        {
            return AspectRatio < AspectHelper.Aspect16by9;
        }

        protected override void Start()
        {
            base.Start();

            var camRender = Cameras.GetCamRender();
            var camScroll = Cameras.GetCamScroll();

            Rect rBoundingBox;

            // use the bounds render for scrolling and the render texture size
            if (Bounds != null)
            {
                // The texture's pixel size becomes the rect's size; x is the sprite's world x and
                // y is fixed at 0.
                Texture2D BoundsTexture = Bounds.sprite.texture;
                rBoundingBox = new Rect(Bounds.transform.position.x, 0.0f, BoundsTexture.width, BoundsTexture.height);
            }
            else // fall back to the constrain camera"s props
            {
                // World-unit span of the constraint range. Adding one reference screen of pixels
                // covers the view at both extremes: a 0..10 horizontal range at 16 pixels per unit
                // gives 160 + 480 = 640 pixels.
                Vector2 extents = new Vector2(constrainHorizontal[1] - constrainHorizontal[0], constrainVertical[1] - constrainVertical[0]);
                Vector2 rExtentsInPixels = extents * PixelCam.assetsPPU + new Vector2(ReferenceResolutionX, ReferenceResolutionY);

                // Here x and y hold the centre of the range, not a corner.
                rBoundingBox = new Rect(constrainHorizontal[0] + extents.x / 2.0f, constrainVertical[0] + extents.y / 2.0f, rExtentsInPixels.x, rExtentsInPixels.y);

            }

            if (camScroll != null) // may be null if we dont want bounds
            {
                var renderTexture = camScroll.targetTexture;
                // A created render texture is released before its width and height change; Create
                // follows the resize.
                renderTexture.Release();
                // Never smaller than the 480x270 reference.
                renderTexture.width = Mathf.Max((int)rBoundingBox.width, ReferenceResolutionX);
                renderTexture.height = Mathf.Max((int)rBoundingBox.height, ReferenceResolutionY);
                // Scales the orthographic size with the texture height, so a pixel keeps covering
                // the same world size: a 540-high texture doubles it.
                camScroll.orthographicSize *= (float)renderTexture.height / ReferenceResolutionY;
                camScroll.targetTexture.Create();

                // position us at the start, bottom, left
                camScroll.transform.position = new Vector3(rBoundingBox.x, rBoundingBox.y, 0.0f);

                // Drops any fixed aspect so the camera's aspect is worked out again after the
                // resize.
                camScroll.ResetAspect();

                MeshRenderer Scene = camScroll.GetComponentInChildren<MeshRenderer>();
                if (Scene)
                {
                    // adjust the scroll scene renderer to match the new boundaries
                    Scene.gameObject.transform.localScale = new Vector3((float)camScroll.targetTexture.width / (float)PixelCam.assetsPPU, (float)camScroll.targetTexture.height / (float)PixelCam.assetsPPU, 1.0f);
                }
            }

            if (camRender != null)
            {
                if (camScroll)
                {
                    camRender.nearClipPlane = 0.99f;
                    camRender.farClipPlane = 3f;
                }
                else
                {
                    camRender.nearClipPlane = 0f;
                    camRender.farClipPlane = 2f;
                }
            }
            
            if (camRender != null && camRender.targetTexture != null)
            {
                // setup the main camera's render texture bit depth, emissive materials will show black borders otherwise
                camRender.targetTexture.depth = 32;
            }
            else
            {
                Debug.LogError("Error CustomCamera2D: Could not find RenderCam or render texture!");
            }

            // Caching the size here keeps the first Update from running UpdateViewport a second
            // time.
            m_ScreenWidth = Screen.width;
            m_ScreenHeight = Screen.height;
            UpdateViewport();
        }

        private void UpdateViewport()
        {
            // For example, 2560x1080 gives about 2.37.
            AspectRatio = (float)Screen.width / (float)Screen.height;

            PixelCam.refResolutionX = ReferenceResolutionX;
            PixelCam.refResolutionY = ReferenceResolutionY;
            // One pixel in world units at the assets' pixels per unit: 1/16 = 0.0625.
            unitSnap = 1.0f / PixelCam.assetsPPU; // override

            // LimitToBounds reads the Bounds sprite, so it only runs when one is assigned.
            if (Bounds != null)
            {
                LimitToBounds();
            }

            OnAspectChanged?.Invoke();
        }

        public void LimitToBounds(bool forceInsideBounds = true)
        {
            // Once UpdateViewport has copied the reference resolution into the pixel camera,
            // bufferSize equals gameResolution and extraResolution is zero.
            Vector2 bufferSize = new Vector2(ReferenceResolutionX, ReferenceResolutionY) / PixelCam.assetsPPU;
            Vector2 gameResolution = new Vector2(PixelCam.refResolutionX, PixelCam.refResolutionY) / PixelCam.assetsPPU;
            Vector2 extraResolution = (bufferSize - gameResolution) / 2;

            // from the bounds work out camera limits
            Bounds bounds = Bounds.sprite.bounds;
            Vector2 boundsPosition = Bounds.transform.position;

            // constrain Horizontally
            if (bounds.size.x > gameResolution.x && Bounds.sprite.texture.width > ReferenceResolutionX && Bounds.enabled)
            {
                // Scrolling is allowed only when the sprite is wider than one view, its texture is
                // wider than 480 pixels and the renderer is enabled.
                lockHorizontal = false;
                limitHorizontal = true;
                // Limits are the bounds edges inset by half a view width, so the view never shows
                // past them: bounds of -10..10 at x 0 with a 15-unit-wide view give -2.5..2.5.
                constrainHorizontal[0] = bounds.min.x + boundsPosition.x + (gameResolution.x / 2f) + extraResolution.x;
                constrainHorizontal[1] = bounds.max.x + boundsPosition.x - (gameResolution.x / 2f) + extraResolution.x;

                if (forceInsideBounds)
                {
                    // The stored position is clamped into the new range and applied at once by
                    // MoveCameraInstant.
                    if (originalPosition.x < constrainHorizontal[0])
                    {
                        originalPosition = new Vector3(constrainHorizontal[0], originalPosition.y, originalPosition.z);
                    }

                    if (originalPosition.x > constrainHorizontal[1])
                    {
                        originalPosition = new Vector3(constrainHorizontal[1], originalPosition.y, originalPosition.z);
                    }

                    MoveCameraInstant();
                }
            }
            else
            {
                // Too narrow to scroll: the camera is placed at the world origin.
                constrainHorizontal[0] = 0;
                constrainHorizontal[1] = 0;

                transform.position = new Vector3(0, 0, 0);
                if (forceInsideBounds)
                {
                    // Limiting is switched on with a 0..0 range just for this instant move, and
                    // the axis is locked only afterwards, so the lock must follow the move.
                    limitHorizontal = true;
                    lockHorizontal = false;
                    MoveCameraInstant();
                }

                lockHorizontal = true;
                limitHorizontal = false;
            }

            // Constrain Vertically
            if (bounds.size.y > gameResolution.y && Bounds.sprite.texture.height > ReferenceResolutionY && Bounds.enabled)
            {
                // Same rules as the horizontal case, using heights and 270 pixels.
                lockVertical = false;
                limitVertical = true;
                constrainVertical[0] = bounds.min.y + boundsPosition.y + (gameResolution.y / 2f) + extraResolution.y;
                constrainVertical[1] = bounds.max.y + boundsPosition.y - (gameResolution.y / 2f) + extraResolution.y;

                if (forceInsideBounds)
                {
                    if (originalPosition.y < constrainVertical[0])
                    {
                        originalPosition = new Vector3(originalPosition.x, constrainVertical[0], originalPosition.z);
                    }

                    if (originalPosition.y > constrainVertical[1])
                    {
                        originalPosition = new Vector3(originalPosition.x, constrainVertical[1], originalPosition.z);
                    }

                    MoveCameraInstant();
                }
            }
            else
            {
                constrainVertical[0] = 0;
                constrainVertical[1] = 0;

                transform.position = new Vector3(0, 0, 0);
                if (forceInsideBounds)
                {
                    limitVertical = true;
                    lockVertical = false;
                    MoveCameraInstant();
                }

                lockVertical = true;
                limitVertical = false;
            }
        }

        protected override void Awake()
        {
            // base awake
            base.Awake();
            // Ensure game camera is active
            Camera.enabled = true;
        }

        private void Update()
        {
            // Checked every frame; UpdateViewport runs only on frames where the size differs.
            if (Screen.width != m_ScreenWidth || Screen.height != m_ScreenHeight)
            {
                m_ScreenWidth = Screen.width;
                m_ScreenHeight = Screen.height;
                UpdateViewport();
            }
        }

        protected override void SetProjection()
        {
            // This override only sets the camera's position.
            transform.position = GetNewPosition();
        }

        private Vector3 GetNewPosition()
        {
            var snapOffset = GetSnapOffset();
            // The snap offset is applied along the camera's own right and up axes.
            var newPosition = originalPosition + transform.right * snapOffset.x + transform.up * snapOffset.y;
            if (!OnlyMoveYOnXChange)
            {
                return newPosition;
            }

            // Compared in pixel-snapped form, so sub-pixel x drift doesn't count as a change.
            var snappedToPixels = Utility.SnapToPixels(newPosition);
            var xChange = Mathf.Abs(snappedToPixels.x - lastPixelSnappedX);
            if (xChange == 0)
            {
                // ignore any changes to y if x isn't changing
                //  so that scrolling a slanted walkable area does't
                //  change make the character move vertically
                newPosition.y = transform.position.y;
            }
            // Updated on every call, including calls that held y.
            lastPixelSnappedX = snappedToPixels.x;
            return newPosition;
        }

        public static float GetAspectRatio()
        {
            return AspectRatio;
        }

        public static Vector2 GetCameraClampedMousePosition()
        {
            Vector2 screenSize = Utility.GetScreenSize();
            Vector2 actualSize = GetActualSize();
            // Screen pixels are mapped onto the canvas from GetActualSize: at 1920x1080 with a
            // 480x270 canvas, the mouse at (1920,540) maps to (480,135).
            Vector2 canvasPos = KickStarter.playerInput.GetMousePosition() / screenSize * actualSize;
            var Cam = Cameras.GetCamRender();
            // Half the gap between the canvas and the render camera's pixel size. The clamp keeps
            // the point inside a 480x270 window shifted by that amount, then maps it back to
            // screen pixels.
            Vector2 hdOffset = new Vector2(actualSize.x - Cam.pixelWidth, actualSize.y - Cam.pixelHeight) / 2f;
            Vector2 clampedPos = new Vector2(Mathf.Clamp(Mathf.RoundToInt(canvasPos.x), hdOffset.x, ReferenceResolutionX + hdOffset.x), Mathf.Clamp(Mathf.RoundToInt(canvasPos.y), hdOffset.y, ReferenceResolutionY + hdOffset.y));
            return clampedPos / actualSize * screenSize;
        }

        public static Vector3 GetCameraClampedWorldPosition(Text text, Vector3 originalWorldPosition)
        {
            float Width = Utility.GetTextWidth(text);

            var Cam = Cameras.GetCamRender();
            float ActualWidth = GetActualSize().x;
            // Camera pixel width minus canvas width, halved; it is subtracted to get a
            // canvas-relative x and added back before converting.
            float hdOffset = (Cam.pixelWidth - ActualWidth) /2f;
            Vector2 ActualPosition = Cam.WorldToScreenPoint(originalWorldPosition).ToVector2() - new Vector2(hdOffset, 0f);

            // Half the text width plus a 7-pixel margin.
            float padding = Width / 2f + 7f;

            float overflowX1 = Mathf.Min(ActualPosition.x - padding, 0);
            float overflowX2 = Mathf.Max(ActualPosition.x + padding, ActualWidth) - ActualWidth;

            // Each term is zero unless the padded text crosses that side: overflowX1 is negative
            // past the left edge and overflowX2 is positive past the right. Example: canvas 480, x
            // 10, text 100 wide gives padding 57 and overflowX1 -47, so the centre moves to 57.
            float largestOverflowX = overflowX1 + overflowX2;

            // Screen y and depth are passed as 0, so only the x of the result carries the clamp.
            Vector2 newPos = new Vector2(Mathf.RoundToInt(ActualPosition.x + hdOffset - largestOverflowX), 0f);

            return Cam.ScreenToWorldPoint(newPos);
        }

        public static Vector2 GetActualSize()
        {
            float aspect = GetAspectRatio();
            // The canvas grows wider than 480 on wider screens and taller than 270 on narrower
            // ones. Example: 4:3 gives x 360, raised to 480, and y 360; an aspect of about 2.33
            // gives x 630 and y about 206, raised to 270.
            float x = aspect * ReferenceResolutionY;
            
            // width calculated by current aspect ratio might be smaller than reference resolution, so check and update to override if necessary
            x = Mathf.Max(x, ReferenceResolutionX);

            float y = ReferenceResolutionX / aspect;
            y = Mathf.Max(y, ReferenceResolutionY);

            // Exactly 480x270 whenever the helper reports 16:9.
            if (AspectHelper.IsAspect16by9())
            {
                x = ReferenceResolutionX;
                y = ReferenceResolutionY;
            }
            
            return new Vector2(x, y);
        }
    }
}
