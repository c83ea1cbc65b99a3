// Stand-in for the TMPro (TextMesh Pro) namespace: src only imports it and uses none of its types; this placeholder lets the using compile.
namespace TMPro
{
    internal static class Placeholder { }
}
