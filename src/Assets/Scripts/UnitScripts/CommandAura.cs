using UnityEngine;

/// <summary>
/// Aura marker removed from units whose scripts are disabled
/// </summary>
public class CommandAura : Ability
{
}
