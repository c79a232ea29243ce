/*
 * Holds serialized references to the friends, gifts, followers and help-request tabs and exposes
 * them as read-only properties, so other code can reach each tab's events and SetValues.
 */
using Discord;
using ValroNex;
using UnityEngine;
using UnityEngine.UI;

public class SocialTabView : BaseMonoBehaviour {
    [SerializeField]
    private FriendsTabView friendsTab;

    [SerializeField]
    private GiftsTabView giftsTab;

    [SerializeField]
    private FollowersTabView followersTab;

    [SerializeField]
    private HelpRequestTabView helpRequestTab;

    public GiftsTabView GiftsTab {
        get { return giftsTab; }
    }

    public FollowersTabView FollowersTab {
        get { return followersTab; }
    }

    public FriendsTabView FriendsTab {
        get { return friendsTab; }
    }

    public HelpRequestTabView HelpRequestTab {
        get { return helpRequestTab; }
    }
}
