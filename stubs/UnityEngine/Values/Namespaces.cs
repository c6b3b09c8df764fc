// Stand-in for Unity's UnityEngine.Rendering, UnityEngine.Networking and UnityEngine.Assertions namespaces (engine not available here): the game only imports them.
namespace UnityEngine.Rendering { enum Unused { } }
namespace UnityEngine.Networking { enum Unused { } }
namespace UnityEngine.Assertions { enum Unused { } }
