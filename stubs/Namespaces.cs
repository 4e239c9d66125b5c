// Stand-in for outside namespaces that the game's files import and from which nothing is used.
namespace UnityEngine.UI { }
namespace UnityEngine.SceneManagement { }
namespace Facebook.Unity { }
namespace tk2dRuntime.TileMap { }
