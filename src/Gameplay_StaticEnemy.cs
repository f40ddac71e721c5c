/*
 * Enemy type that adds nothing to Gameplay_Enemy beyond being a distinct type.
 */
using UnityEngine;

public class Gameplay_StaticEnemy : Gameplay_Enemy
{
}
