/*
 * MonoBehaviour base whose subclasses call BuildUp to have Core inject into them.
 */
using UnityEngine;

namespace Discord
{
    public class DiscordBehaviour : MonoBehaviour
    {
        protected virtual void BuildUp()
        {
            Core.BuildUp(this);
        }
    }
}
