/// <summary>
/// The model a card or announcement shows, in front of its render-texture camera.
/// </summary>
public class UIPreviewCard : UIPreviewBase
{
}
