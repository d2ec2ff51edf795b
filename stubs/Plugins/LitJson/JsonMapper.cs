// Stands in for LitJson. The scripts only import the namespace (using LitJson;) and call nothing
// in it, so it holds one empty type.
namespace LitJson
{
    public static class JsonMapper
    {
    }
}
