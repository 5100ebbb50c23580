/// <summary>
/// Fills one opponent row from a match entry and a friend state. SetUp writes the username, picks
/// the banner from the player's color, and stores the state, which FriendState exposes so the menu
/// can tell whether a friend press should send a request. For an AI it hides both buttons and the
/// plaque and shows a difficulty sprite, with Low, Medium and High mapped to indexes 0, 1 and 2.
/// For a human it shows the friend button only when not friends, otherwise showing the plaque
/// labelled PENDING for sent or received requests and FRIENDS for the remaining state.
/// </summary>
public class InGameOpponentsPlayerBehavior : UnityEngine.MonoBehaviour
{
    public UnityEngine.Sprite greenFlag;
    public UnityEngine.Sprite blueFlag;
    public UnityEngine.Sprite redFlag;
    public UnityEngine.Sprite yellowFlag;
    public UnityEngine.Sprite[] difficultySprites;
    public UnityEngine.Sprite[] avatarSprites;
    
    public UI2DSprite bannerSprite;
    public UI2DSprite avatarSprite;
    public UI2DSprite friendPlaque;

    public UIButton friendButton;
    public UIButton profileButton;

    public UILabel nameLabel;
    public UILabel friendLabel;

    FriendsListState friendState;
    public FriendsListState FriendState { get { return friendState; } }


    public void Start()
    {
        StyleUI();
    }


    void StyleUI()
    {
        friendButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
        profileButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());

        nameLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
        friendLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
    }

    public void SetUp(CymeMex.Models.DTO.v1.PlayerMatchEntry pme, FriendsListState state)
    {
        nameLabel.text = pme.User.Username;
        friendState = state;

        //set flag from player color
        if(pme.PlayerColor == CymeMex.Models.v1.PlayerColor.Blue)
        {
            bannerSprite.sprite2D = blueFlag;
        }
        else if (pme.PlayerColor == CymeMex.Models.v1.PlayerColor.Red)
        {
            bannerSprite.sprite2D = redFlag;
        }
        else if (pme.PlayerColor == CymeMex.Models.v1.PlayerColor.Yellow)
        {
            bannerSprite.sprite2D = yellowFlag;
        }
        else if (pme.PlayerColor == CymeMex.Models.v1.PlayerColor.Green)
        {
            bannerSprite.sprite2D = greenFlag;
        }

        //Set Avatar Image
        if (pme.PlayerAIType != CymeMex.Models.v1.AIType.NotAI) // if AI
        {
            friendButton.gameObject.SetActive(false);
            profileButton.gameObject.SetActive(false);
            friendPlaque.alpha = 0f;
            avatarSprite.fillAmount = 1f;

            if (pme.AIDifficulty == CymeMex.Models.v1.AIDifficultyMode.Low)
            {
                avatarSprite.sprite2D = difficultySprites[0];
            }
            else if (pme.AIDifficulty == CymeMex.Models.v1.AIDifficultyMode.Medium)
            {
                avatarSprite.sprite2D = difficultySprites[1];
            }
            else if (pme.AIDifficulty == CymeMex.Models.v1.AIDifficultyMode.High)
            {
                avatarSprite.sprite2D = difficultySprites[2];
            }
        }
        else if (state == FriendsListState.NotFriends)
        {
            friendButton.gameObject.SetActive(true);
            friendPlaque.alpha = 0f;
        }
        else if (state == FriendsListState.FriendRequestSent ||
                 state == FriendsListState.FriendRequestReceived)
        {
            friendButton.gameObject.SetActive(false);
            friendPlaque.alpha = 1f;
            friendLabel.text = "PENDING";
        }
        else
        {
            friendButton.gameObject.SetActive(false);
            friendPlaque.alpha = 1f;
            friendLabel.text = "FRIENDS";
        }
    }

}
