// Stand-in for DOTween (DG.Tweening): the game imports these namespaces and uses nothing from them;
// a namespace reaches another assembly only through a type, so each holds one empty marker.
namespace DG.Tweening
{
    internal static class Marker { }
}

namespace DG.Tweening.Plugins.Options
{
    internal static class Marker { }
}
