using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BuffBase
{
	public MovableUnit unit; // who executes it... super-class of all the below *Buff# classes
	public ObscuredInt dataID;
	public ObscuredFloat time;
	public bool isDefaultBuff;
	private bool _destroyed;
	public int paramInt;
	
	protected BuffBase( MovableUnit unit, int dataID, float time )
	{
		this.unit 		= unit;
		this.dataID 	= dataID;
		this.time 		= time;
		_destroyed		= false;
	}

	public bool isValid()
	{
		// A buff built with time 0 or less is invalid from the start.
		return time > 0.0f && !_destroyed;
	}

	public virtual void update( float dt )
	{
		// time may go negative; isValid only checks that it is above zero.
		time -= dt;
	}

	public virtual void start()
	{
	}
	
	public virtual void destroy()
	{ // can be overriden for each buff. thus not abstract...
		_destroyed = true;
	}
}

public class BuffDefault : BuffBase
{
	public BuffDefault( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
	}
}
