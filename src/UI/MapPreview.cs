using System;
using UnityEngine;

/// <summary>
/// Renders a match's map to a sprite: the map is loaded into the game field the way a match loads
/// it, the preview camera renders it into a texture, and the field is hidden and cleared again.
/// </summary>
public class MapPreview : MonoBehaviour
{
    [SerializeField] private GameField field;
    [SerializeField] private Camera cam;
    [SerializeField] private RenderTexture renderTexture;

    public void PreviewMap(MatchData matchData, Action<Sprite> onPreview)
    {
        field.LoadMap(JsonUtility.FromJson<MapData>(matchData.matchContent));
        field.SetFieldActive(true);

        RenderTexture.active = renderTexture;
        cam.targetTexture = renderTexture;
        cam.Render();
        Texture2D texture = new Texture2D(renderTexture.width, renderTexture.height);
        texture.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
        texture.Apply();
        cam.targetTexture = null;
        RenderTexture.active = null;

        field.SetFieldActive(false);
        field.ClearMap();
        onPreview(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
    }
}
