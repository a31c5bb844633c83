/// <summary>
/// Rich text segment kinds, numbered Normal 0, Link 1, Image 2, Prefab 3.
/// </summary>
public enum MixRichTextType
{
    Normal,
    Link,
    Image,
    Prefab
}
