/*
 * Kinds a template line can be classed as; comment tags set Comment.
 */
namespace ElbeRex.TemplateEngine
{
    public enum TemplateTagKind
    {
        None,
        Text,
        Comment,
        NewLine,
        CSharp
    }
}
