using UnityEngine;

namespace Core.Resource
{
    /// <summary>
    /// Looks art up by id in the engine's resources.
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
            resource = Resources.Load(id, typeof(T)) as T;
        }
    }
}
