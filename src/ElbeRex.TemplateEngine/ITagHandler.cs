/*
 * Tag handlers get the provider and may rewrite one template line in place.
 */
namespace ElbeRex.TemplateEngine
{
    public interface ITagHandler
    {
        void Process(TemplateEngineProvider manager, ref string line);
    }
}
