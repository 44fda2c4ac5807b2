// Stand-in for the Unity UI Extensions package (not rebuilt): UICircle, a round UI graphic that shows a sprite.
namespace UnityEngine.UI.Extensions
{
    public class UICircle : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }
}
