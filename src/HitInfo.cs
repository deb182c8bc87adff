/*
 * Shows a floating hit number or a text near a target and can play a randomly chosen hit particle
 * there.
 */
using UnityEngine;
using UnityEngine.UI;

public class HitInfo : MonoBehaviour 
{

	public RectTransform rt;
	public FadeMove hitFadeMoveScript;
	public Text hitFadeMoveText;
	public ParticleController[] hitPS;
	
	public void Start ()
	{
		this.gameObject.SetActive(false);
	}
	
	public void Go (RectTransform _rt, int _amount, string _text, bool _largeFont, Color _color, bool _playHitPS)
	{
		Vector3 pos = Vector3.zero;

		if (_rt != null)
		{
			pos = _rt.position;
		}
		// The offset is always added, but the position is written only when a target is given.
		pos.x -= 0.2f;
		pos.y += 0.3f;
		
		if (_rt != null)
		{
			rt.position = pos;
		}

		// An empty text shows the negated amount, so 7 is passed to NumberToString as -7.
		hitFadeMoveText.text = _text == string.Empty ? Helpers.NumberToString (-_amount) : _text;
		hitFadeMoveText.color = _color;
		hitFadeMoveText.fontSize = _largeFont ? 20 : 14;

		hitFadeMoveScript.Go (true);

		if (_playHitPS)
		{
			hitPS[Random.Range(0, hitPS.Length)].PlayPS(_rt.position);
		}
	}
	
}
