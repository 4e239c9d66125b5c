// Stand-in for outside namespaces that the game's files import and from which nothing is used.
// A namespace reaches another assembly only with a type in it, so each holds an internal marker.
namespace UnityEngine.UI { static class NamespaceMarker { } }
namespace UnityEngine.SceneManagement { static class NamespaceMarker { } }
namespace Facebook.Unity { static class NamespaceMarker { } }
namespace tk2dRuntime.TileMap { static class NamespaceMarker { } }
