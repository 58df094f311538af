// Stand-in for namespaces src names only in `using` lines (Firebase, Firebase.Analytics, Firebase.Messaging, TMPro, GG, com.meltalia.sgframework, UnityEngine.Serialization): empty, nothing is used from them.
namespace Firebase { }
namespace Firebase.Analytics { }
namespace Firebase.Messaging { }
namespace TMPro { }
namespace GG { }
namespace com.meltalia.sgframework { }
namespace UnityEngine.Serialization { }
