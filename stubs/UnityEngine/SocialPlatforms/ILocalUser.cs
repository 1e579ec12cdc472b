// Stand-in for Unity's UnityEngine.SocialPlatforms: the game imports the namespace and uses nothing in it.
namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { }
}
