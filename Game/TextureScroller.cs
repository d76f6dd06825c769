/*
 * Scrolls this object's material textures from elapsed time: main and bump maps move together
 * along V, while foam moves diagonally at a quarter-speed horizontal drift.
 */
using UnityEngine;

[System.Serializable]
public partial class TextureScroller : MonoBehaviour {
    public float scrollSpeed;
    public TextureScroller() => scrollSpeed = 0.1f;
    public virtual void Update() {
        // Offset comes from total time, not per-frame steps; at speed 0.1, ten seconds gives 1.0.
        float offset = Time.time * scrollSpeed;
        Material material = this.renderer.material;
        material.SetTextureOffset("_MainTex", new Vector2(0, -offset));
        material.SetTextureOffset("_BumpMap", new Vector2(0, -offset));
        material.SetTextureOffset("_FoamTex", new Vector2(offset / 4, offset));
    }
}
