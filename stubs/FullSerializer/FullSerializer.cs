// Stand-in for the FullSerializer library's namespace, which AppSettings names in a using line; FullInspector.FullSerializerSerializer does the serializing.
namespace FullSerializer
{
}
