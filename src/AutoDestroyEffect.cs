/*
 * Destroys its GameObject once the assigned animation clip's length has elapsed, counting frame
 * time down from Start.
 */
using UnityEngine;
using Common;

public class AutoDestroyEffect : MonoBehaviour
{
	public Animation m_Animation = null;

	private float m_RemainSec = 0.0f;

	void Start()
	{
		m_RemainSec = m_Animation.clip.length;
	}

	void Update()
	{
		m_RemainSec -= Time.deltaTime;
		if(m_RemainSec <= 0.0f)
		{
			GameObject.Destroy(gameObject);
		}
	}

	public float animationLength
	{
		get { return m_Animation.clip.length; }
	}
}
