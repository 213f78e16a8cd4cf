/*
 * Player state as exchanged with the server: sid, unlocked episodes, per-level scores and stars,
 * plus life and episode requests and received or sent gifts. The booster lists inside the structs
 * start null until they are assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerEntity
{
    public string sid;
    public List<int>    episodes = new List<int>();
	public Petition      petition;
	public Received   received;
    public Sended     sended;
    public List<Level>  levelsHistory = new List<Level>();
    public struct Level
	{
        public long     scores;
        public int  stars;
    }
    public struct Petition
    {
        public bool life;
		public bool episode;
    }
    public struct Received
    {
        public bool         life;
        public List<int>    boosters;
    }
    public struct Sended
    {
        public bool         life;
        public List<int>    boosters;
    }

}
