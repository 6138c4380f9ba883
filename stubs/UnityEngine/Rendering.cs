// Stand-in for the engine's camera and renderers: Camera (orthographic, Camera.main is the camera
// tagged MainCamera), Renderer and MeshRenderer (visible while the object's position is inside the
// main camera's view, with OnBecameVisible and OnBecameInvisible when that changes) and
// LineRenderer. Nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }

        private Vector2 HalfView => new Vector2(orthographicSize * Screen.width / Screen.height, orthographicSize);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(
                centre.x + (position.x / Screen.width * 2f - 1f) * HalfView.x,
                centre.y + (position.y / Screen.height * 2f - 1f) * HalfView.y,
                centre.z + position.z);
        }

        internal bool Sees(Vector3 position) =>
            Mathf.Abs(position.x - transform.position.x) <= HalfView.x && Mathf.Abs(position.y - transform.position.y) <= HalfView.y;
    }

    public class Renderer : Component
    {
        internal bool visible;

        public bool isVisible => visible;

        internal static void UpdateVisibility()
        {
            Camera camera = Camera.main;
            foreach (GameObject go in Engine.objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Renderer r && go.activeInHierarchy && !r.destroyed)
                    {
                        // Only the object's position is tested, so its size is ignored. Unity
                        // tests the renderer's bounds against any camera, the scene view included.
                        bool now = camera != null && camera.Sees(go.transform.position);
                        if (now != r.visible)
                        {
                            r.visible = now;
                            Engine.SendToObject(go, now ? "OnBecameVisible" : "OnBecameInvisible", null);
                        }
                    }
                }
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }
}
