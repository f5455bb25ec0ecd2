// Stand-in for the Unity engine's camera and drawing (UnityEngine): an orthographic Camera for
// mouse aiming, and SpriteRenderer, Sprite and Animation as plain data; nothing is drawn. Not
// Unity's code.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The first enabled camera on an active object.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        /// <summary>
        /// Orthographic: the screen's height spans twice orthographicSize around the camera's position.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2 / Engine.ScreenHeight;
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - Engine.ScreenWidth / 2f) * unitsPerPixel,
                p.y + (position.y - Engine.ScreenHeight / 2f) * unitsPerPixel, p.z + position.z);
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class Animation : Behaviour { }
}
