using System.Collections.Generic;
using UnityEngine;

namespace SeltaVel.Core.Unity
{
    /// <summary>
    /// Keeps the scene's hierarchy tidy by filing loose objects under named folder objects.
    /// </summary>
    public class TransformOrganiser
    {
        private static TransformOrganiser _instance;

        private readonly Dictionary<string, Transform> _folders = new Dictionary<string, Transform>();

        public static TransformOrganiser Instance
        {
            get { return _instance ?? (_instance = new TransformOrganiser()); }
        }

        /// <summary>
        /// Files the transform under the folder of that name when it has no parent; its world pose
        /// stays.
        /// </summary>
        public void Organise(Transform transform, string folderName)
        {
            if (transform.parent != null)
            {
                return;
            }
            if (!_folders.TryGetValue(folderName, out Transform folder) || folder == null)
            {
                folder = new GameObject(folderName).transform;
                _folders[folderName] = folder;
            }
            transform.parent = folder;
        }
    }
}
