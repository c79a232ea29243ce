/*
 * Inspector-edited list of avatars, each with id, level, cost and sprite. GetAvatarData returns
 * the first entry whose id matches exactly, or null if none does. AvatarKeys lists the ids in
 * array order.
 */
using System.Collections.Generic;
using System.Linq;
using Discord;
using UnityEngine;

namespace ValroNex.User.Containers
{
    [CreateAssetMenu(fileName="newAvatarsDataContainer", menuName="ValroNex/User/AvatarDataContainer", order=1)]
    [InjectableAsset("AvatarDataContainer")]
    public class AvatarDataContainer : BaseScriptableObject
    {
        [System.Serializable]
        public class AvatarData
        {
            [SerializeField]
            public string Id;

            [SerializeField]
            public int Level;

            [SerializeField]
            public int Cost;

            [SerializeField]
            public Sprite sprite;
        }

        public AvatarData[] avatarList;
        
        /// <summary>
        /// With duplicate ids the first match wins; callers that read .sprite directly need the id
        /// to exist.
        /// </summary>
        public AvatarData GetAvatarData(string id)
        {
            return avatarList.Where(objData => objData.Id == id).FirstOrDefault();
        }

        public IEnumerable<string> AvatarKeys => avatarList.Select(x => x.Id);
    }
}
