// Stand-in for Unity's Canvas and CanvasRenderer: state only, nothing is drawn; a camera
// canvas follows its camera.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceCamera = 1, WorldSpace }

    public class Canvas : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Camera worldCamera;
        public RenderMode renderMode;
        public float planeDistance = 100f;
        int screenW = -1, screenH = -1;

        public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }

        // A root canvas covers the screen: its RectTransform takes the screen size when created and
        // whenever the screen size changes. Sizes set in between (by a scene builder) are kept.
        void Awake() { UI.Graphic.EnsureRect(this); FitScreen(); }
        void Update() { FitScreen(); }

        void FitScreen()
        {
            // A root camera canvas fills its camera's view at planeDistance in front of it, one unit a pixel.
            if (renderMode == RenderMode.ScreenSpaceCamera && worldCamera != null && isRootCanvas)
            {
                transform.position = worldCamera.transform.position + worldCamera.transform.forward * planeDistance;
                float scale = 2f * worldCamera.orthographicSize / Screen.height;
                transform.localScale = new Vector3(scale, scale, scale);
            }
            if (screenW == Screen.width && screenH == Screen.height) return;
            screenW = Screen.width;
            screenH = Screen.height;
            RectTransform rt = transform as RectTransform;
            if (rt != null && isRootCanvas) rt.sizeDelta = new Vector2(screenW, screenH);
        }
    }

    public class CanvasRenderer : Component
    {
        Color color = Color.white;
        Material[] materials = new Material[0];

        public void SetColor(Color c) { color = c; }
        public Color GetColor() { return color; }

        public int materialCount
        {
            get { return materials.Length; }
            set { System.Array.Resize(ref materials, Mathf.Max(0, value)); }
        }
        public void SetMaterial(Material material, int index) { materials[index] = material; }
    }
}
