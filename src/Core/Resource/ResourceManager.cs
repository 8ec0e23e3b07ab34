namespace Core.Resource
{
    /// <summary>
    /// Looks art up by id. The game ships no art here, so every lookup gives null.
    /// </summary>
    public class ResourceManager
    {
        private static ResourceManager _instance;

        public static ResourceManager Instance
        {
            get { return _instance ?? (_instance = new ResourceManager()); }
        }

        public void Get<T>(out T resource, string id) where T : class
        {
            resource = null;
        }
    }
}
