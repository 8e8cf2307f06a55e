// Stand-in for the namespace of the SerializableDictionary plug-in that src/UserInfo.2.cs imports (nothing from it is used).
namespace Fully.SerializableDictionary.Scripts
{
}
