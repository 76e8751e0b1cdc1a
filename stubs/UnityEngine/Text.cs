// Stands in for the Unity engine's UI Text: only the text that it shows.
namespace UnityEngine.UI
{
    public class Text
    {
        public string text { get; set; } = "";
    }
}
