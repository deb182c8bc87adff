// Stand-in for Unity's social platform access: Social.Active (the sign-in service in use) and its local user; sign-in always succeeds.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    // The player on this device: Authenticate signs in at once.
    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null) callback(true);
        }
    }

    public static class Social
    {
        class LocalPlatform : ISocialPlatform
        {
            public ILocalUser localUser { get; } = new LocalUser();
        }

        public static ISocialPlatform Active { get; set; } = new LocalPlatform();

        public static ILocalUser localUser { get { return Active.localUser; } }
    }
}
