// Stand-in for the Unity engine (UnityEngine): namespace anchor; the types live in the files beside it.
namespace UnityEngine { }
