using System;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;

public class Timer // not a globaltimer but object-based...
{
	private float _classTime; // classTime += dt
	private Dictionary<int, Info> _dic = new Dictionary<int, Info>(); // system-level, so using int
	
	public Timer()
	{
	}
	
	public void Reset()
	{
		_dic.Clear();
		_classTime = 0.0f;
	}
	
	public void Update( float dt )
	{
        try
        {
			// _classTime only advances while jobs exist. Delays are measured from the current
			// _classTime, so none are shortened.
			if( _dic.Count == 0 ) // got nothing to execute
				return;

			_classTime += dt; // classTime accumulated
			// The keys are copied so entries can be removed mid-loop. Jobs added by an action run
			// no earlier than the next Update.
			List<int> keyList = new List<int>( _dic.Keys );
			for( int i = 0; i < keyList.Count; ++i )
			{
				int jobID = keyList[ i ];
				Info info = _dic[ jobID ];
				// after specific class-time
				if( info.executeTime <= _classTime )
				{ // beyound the expire date -> remove and execute
					// Removed before running, so the action can re-register the same jobID.
					_dic.Remove( jobID );
					try
					{
						info.action();
					}
					catch( Exception e )
					{
						Debug.LogException( e );
					}
				}
			}
		}
		catch( Exception e ) { Debug.LogException( e ); } // no internal code
	}

	// 상대 or 절대 시간(classTime기준)으로 타이머 갱신. else nothing
	public Info Regist( int jobID, bool useMaxDelay, float delay, Action action )
	{
		Info info;
		_dic.TryGetValue( jobID, out info );

		if( info != null )
		{
			// For an existing job, useMaxDelay keeps the later time and otherwise the earlier.
			// Example: stored 5, classTime 2, delay 4 gives 6, which replaces it only with
			// useMaxDelay.
			if( useMaxDelay && (info.executeTime < _classTime + delay) || 
			   !useMaxDelay && (info.executeTime > _classTime + delay) )
			{
				info = new Info( _classTime + delay, action );
				_dic.Remove( jobID );
				_dic.Add( jobID, new Info( _classTime + delay, action ) );
			}
		}
		else
		{ // 등록되지 않은 잡은, 그냥 삽입!
			info = new Info( _classTime + delay, action );
            _dic.Add( jobID, new Info( _classTime + delay, action ) );
        }

		return info;
	}
	
	public void Unregist( int jobID )
	{
		_dic.Remove( jobID );
	}
	
	public bool Has( int jobID )
	{
		return _dic.ContainsKey( jobID );
	}
	
	public class Info
	{
		public float executeTime { get; private set; }
		public Action action { get; private set; } // Action: delegate
		
		public Info( float executeTime, Action action )
		{
			this.executeTime = executeTime;
			this.action = action;
		}
	}
}
