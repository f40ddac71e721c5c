/*
 * A rotating teammate with no behaviour beyond its base class.
 */
using UnityEngine;

public class Gameplay_FirstTeammate : Gameplay_RotateTeammate
{

}
