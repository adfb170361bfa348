// Stand-in for Unity's Canvas: its sorting setting, held.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private bool m_OverrideSorting;

        public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
    }
}
