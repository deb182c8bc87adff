/*
 * Plays effects from fixed arrays of particle controllers, reusing the first one whose system is
 * not playing.
 */
using UnityEngine;

public class ParticlesManager : MonoBehaviour 
{
	public static ParticlesManager instance;

	public ParticleController[] locationEnablePS;
	public ParticleController[] locationEnable2PS;
    public ParticleController[] monsterDeathPS;
    public ParticleController[] crateDestroyPS;

	void Awake()
	{
		instance = this;
	}

	void Start () 
	{
	}
	
	public void PlayParticle(ParticleController[] _PSarray, Vector3 _pos)
	{
		ParticleController _ps = FindPS(_PSarray);

		if(_ps != null)
		{
			_ps.PlayPS(_pos);
		}
	}

	public ParticleController FindPS(ParticleController[] _PSarray)
	{
		ParticleController _ps = null;

		for (int i = 0; i < _PSarray.Length; i++) 
		{
			if(_PSarray[i].ps.isPlaying == false)
			{
				_ps = _PSarray[i];
				break;
			}
		}
		// Null when every controller is playing, and PlayParticle then skips the effect.
		return _ps;
	}
}
