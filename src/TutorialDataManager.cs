/*
 * Data manager for tutorial steps that adds nothing to DataManagerGeneric.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName ="Datas/Tutorial/Tutorial Data Manager")]
public class TutorialDataManager : DataManagerGeneric<TutorialData>
{
    
}
