/*
 * Holds one Facebook friend's name, id, avatar URL, loaded sprite, and two loading flags.
 */
using UnityEngine;

public class FacebookEntity
{
    public string FirstName;
    public string LastName;
    public string Id;
    public string ImageUrl;
    public Sprite Image;
    public bool isLoading;
    public bool isLoadingSR;
}
