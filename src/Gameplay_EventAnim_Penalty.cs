/*
 * Penalty event animation with only the base show-and-countdown behaviour.
 */
using UnityEngine;

public class Gameplay_EventAnim_Penalty : Gameplay_EventAnimBase
{
}
