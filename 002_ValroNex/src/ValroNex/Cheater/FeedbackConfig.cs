/*
 * Holds the URI, key, token, board, list and request-format settings for Trello feedback, plus the
 * URI, project and authorization values for the Mantis tracker. The values are serialized from an
 * asset and exposed through read-only properties. The attributes register the asset for global
 * injection from an asset bundle and add it to the editor's asset creation menu.
 */
using Discord;
using UnityEngine;

namespace ValroNex.Cheater
{
    [InjectableAsset(InjectableScope.Global, "FeedbackConfig", AssetBundle = "farm/base_db")]
    [CreateAssetMenu(fileName="FeedbackConfig", menuName="ValroNex/Common/FeedbackConfig")]
    public class FeedbackConfig : BaseScriptableObject
    {
        [Header("Trello Settings")]
        [SerializeField] private string trelloURI;
        [SerializeField] private string appKey;
        [SerializeField] private string token;
        [SerializeField] private string boardID;
        [SerializeField] private string listID;
        [SerializeField] private string cardRequestFormat;

        [Header("Mantis Settings")]
        [SerializeField] private string mantisURI;
        [SerializeField] private string mantisProjectName;
        [SerializeField] private string mantisAuthorizationHeader;

        public string Trello_URI { get { return trelloURI; } }
        public string Trello_AppKey { get { return appKey; } }
        public string Trello_Token { get { return token; } }
        public string Trello_BoardID { get { return boardID; } }
        public string Trello_ListID { get { return listID; } }
        /// <summary>
        /// Used with string.Format, so it must contain a {0} placeholder for the URI.
        /// </summary>
        public string Trello_CardRequest { get { return cardRequestFormat; } }
        public string Mantis_URI { get { return mantisURI; } }
        public string Mantis_ProjectName { get { return mantisProjectName; } }
        public string Mantis_Authorization { get { return mantisAuthorizationHeader; } }
    }
}
