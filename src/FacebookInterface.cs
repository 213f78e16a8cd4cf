/*
 * The game's Facebook object. It initializes the SDK as it wakes, then lets Welcome connect a
 * player whose session is still open (or report the failure). It logs in through its
 * FacebookController, holds the friends that the login loaded, sends requests to friends and
 * loads profile pictures into images, keeping a friend's picture once loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FacebookInterface : MonoBehaviour
{
	private static FacebookInterface _instance;
	public FacebookController facebookController = new FacebookController();
	public List<FacebookEntity> friends = new List<FacebookEntity>();

	public static FacebookInterface Instance
	{
		get
		{
			if (_instance == null)
				new GameObject("FacebookInterface").AddComponent<FacebookInterface>();
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
		FB.Init(OnInitComplete);
	}

	void OnInitComplete()
	{
		if (Welcome.Instance == null)
			return;
		if (FB.IsInitialized)
			Welcome.Instance.OnInitialize();
		else
			Welcome.Instance.onInitFbFail();
	}

	public void Login()
	{
		FB.Login("public_profile,user_friends", facebookController.OnLogin);
	}

	/// <summary>
	/// Asks the friends (ids joined by commas) for help with a Facebook request.
	/// </summary>
	public void SendNotifications(string ids)
	{
		FB.AppRequest("Help me, please!", ids.Split(','), string.Empty, "Help", (result) =>
		{
			Debug.Log("Facebook request: " + (result.Error ?? result.Text));
		});
	}

	public void LoadImage(string id, Image image)
	{
		FacebookEntity friend = friends.Find((f) => f.Id == id);
		if (friend != null && friend.Image != null)
		{
			image.sprite = friend.Image;
			return;
		}
		FB.API("/" + id + "/picture?type=square", Facebook.HttpMethod.GET, (result) =>
		{
			if (result.Texture == null)
				return;
			Sprite sprite = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2(0.5f, 0.5f));
			if (friend != null)
				friend.Image = sprite;
			if (image != null)
				image.sprite = sprite;
		});
	}
}
