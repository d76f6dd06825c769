[global::System.Serializable]
public partial class TextureScroller : global::UnityEngine.MonoBehaviour {
    public float scrollSpeed;
    public TextureScroller() => scrollSpeed = 0.1f;
    /// <summary>
    /// Offset grows with total elapsed time rather than per-frame delta, so changing scrollSpeed at
    /// runtime jumps the textures instead of smoothly accelerating.
    /// </summary>
    public virtual void Update() {
        float offset = global::UnityEngine.Time.time * scrollSpeed;
        global::UnityEngine.Material material = this.renderer.material;
        material.SetTextureOffset("_MainTex", new global::UnityEngine.Vector2(offset * 0, offset * -1));
        material.SetTextureOffset("_BumpMap", new global::UnityEngine.Vector2(offset * 0, offset * -1));
        // Foam moves opposite to colour and bump, e.g. offset 0.4 gives (0.1, 0.4) versus (0,
        // -0.4).
        material.SetTextureOffset("_FoamTex", new global::UnityEngine.Vector2(offset / 4, offset * 1));
    }
}
