/*
 * Plain data record of a message's id, sid, item, type and text.
 */
using UnityEngine;

public class MessageEntity
{
    public int id;
    public string sid;
    public int item;
    public int type;
    public string text;
}
