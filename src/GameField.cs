/*
 * Builds the play field and switches its camera setups. Awake initialises the element pool and
 * hides the field objects. LoadMap clears the pool, spawns one pooled element per map entry, and
 * then returns to play framing. Other code uses the same pool through Pool and CreateInstance, so
 * anything it spawns is also cleared by the next LoadMap or ClearMap.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameField : MonoBehaviour
{
    [SerializeField] private MultipleElementPool pool;
    [SerializeField] private Transform root;
    [SerializeField] private Camera cam;
    [Header("Play Mode")]
    [SerializeField] private float playMode_orthoSize;
    [SerializeField] private Vector3 playMode_CamPos;

    [Header("Penalty Mode")]

    [SerializeField] private GameObject penalty;
    [SerializeField] private float orthoSize;
    [SerializeField] private Transform camNewTransform;

    [SerializeField] private GameObject[] objects;

    public MultipleElementPool Pool => pool;

    private void Awake()
    {
        // The pool is initialised here so it is ready before any LoadMap or CreateInstance call.
        pool.Init();
        SetFieldActive(false);
    }

    public void SetFieldActive(bool active)
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActiveSelf(active);
        }
    }

    public void SetupPenaltyMode()
    {
        // Hides every child of root. SetupNormalMode resets only the penalty object and the
        // camera, so these children stay hidden until other code enables them.
        for (int i = 0; i < root.childCount; i++)
        {
            root.GetChild(i).gameObject.SetActiveSelf(false);
        }
        penalty.SetActiveSelf(true);
        cam.orthographicSize = orthoSize;
        cam.transform.position = camNewTransform.position;
    }

    public void SetupNormalMode()
    {
        penalty.SetActiveSelf(false);
        cam.orthographicSize = playMode_orthoSize;
        cam.transform.position = playMode_CamPos;
    }

    public void FakeLoadMap(string json)
    {
        MapData mapData = JsonUtility.FromJson<MapData>(json);
        LoadMap(mapData);
    }

    public void LoadMap(MapData mapData)
    {
        pool.ClearPool();
        List<MapData.PlaceObjectData> placeObjectDatas = mapData.objectDatas;
        // Teammate ids start at 1 and advance only for teammates, in list order: entries
        // [teammate, enemy, teammate] get ids 1 and 2.
        int teammateId = 1;
        for (int i = 0; i < placeObjectDatas.Count; i++)
        {
            MapData.PlaceObjectData mapObject = placeObjectDatas[i];
            Gameplay_Element element = pool.GetInstance<Gameplay_Element>(mapObject.id);
            // Entries for which the pool returns null are skipped and do not advance the teammate
            // id.
            if (element != null)
            {
                element.Init(mapObject);
                if (element is Gameplay_Teammate)
                {
                    (element as Gameplay_Teammate).teammateId = teammateId++;
                }
            }
        }

        SetupNormalMode();
    }

    public void ClearMap()
    {
        pool.ClearPool();
    }

    public T CreateInstance<T>(string id) where T : MonoBehaviour
    {
        return pool.GetInstance<T>(id);
    }
}
