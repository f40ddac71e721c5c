/*
 * Asset wrapping a single premade flag sprite.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Flag/Premade flag")]
public class PremadeFlagData : Data
{
    public Sprite sprite;
}
