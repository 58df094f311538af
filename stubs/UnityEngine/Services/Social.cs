// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms(.GameCenter): the local user is never signed in; no leaderboards, achievements or Game Center.
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { bool authenticated { get; } }
}

namespace UnityEngine.SocialPlatforms.GameCenter { }

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        class LocalUser : ILocalUser { public bool authenticated { get { return false; } } }
    }
}
