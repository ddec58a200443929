// Stand-in for the Unity engine: Animator, audio, text mesh, canvas group, sprite, navigation agent.
using System.Collections.Generic;

namespace UnityEngine
{
    // A store of parameters; there is no state machine, so a trigger stays set until reset.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly HashSet<string> triggers = new HashSet<string>();

        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void SetBool(string name, bool value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out var v) ? v is bool b && b : triggers.Contains(name); // a set trigger reads true, as in Unity
        public void SetInteger(string name, int value) => values[name] = value;
        public void Rebind() { values.Clear(); triggers.Clear(); }
    }

    public class AudioSource : Behaviour { }

    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Color m_Color = Color.white;
        public string text { get => m_Text; set => m_Text = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] bool m_BlocksRaycasts = true;
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { nm = name; } // stand-in only: a named blank sprite
    }
}

namespace UnityEngine.AI
{
    // No navigation mesh: a straight path to the destination.
    public class NavMeshAgent : Behaviour
    {
        [SerializeField] float m_Speed = 3.5f, m_Radius = 0.5f;
        Vector3 dest;
        bool path;

        public float speed { get => m_Speed; set => m_Speed = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        public bool hasPath => path;
        public Vector3 destination { get => path ? dest : transform.position; set { dest = value; path = true; } }
        public void ResetPath() => path = false;

        internal override void Tick()
        {
            if (!path) return;
            var p = Vector3.MoveTowards(transform.position, dest, m_Speed * Time.deltaTime);
            var d = Vector3.Sub(dest, transform.position);
            var h = new Vector3(d.x, 0, d.z);
            if (Vector3.Dot(h, h) > 1e-8f) transform.rotation = Quaternion.LookRotation(h);
            transform.position = p;
            if (Vector3.Distance(p, dest) < 1e-3f) path = false;
        }
    }

    public class NavMeshObstacle : Behaviour { }
}
