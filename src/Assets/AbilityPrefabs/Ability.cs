using UnityEngine;

// Base class of all ability and unit scripts, holds the effects set in the inspector
public class Ability : MonoBehaviour
{
    //Effect spawned on the target of the ability
    [SerializeField]
    [Tooltip("Effect spawned on the target")]
    protected GameObject targetEffect;
    //Effect spawned on the caster of the ability
    [SerializeField]
    [Tooltip("Effect spawned on the caster")]
    protected GameObject castEffect;

    public GameObject TargetEffect { get => targetEffect; set => targetEffect = value; }
    public GameObject CastEffect { get => castEffect; }
}
