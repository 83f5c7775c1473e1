using UnityEngine;

/// <summary>
/// 从特效编辑器指定时间销毁
/// </summary>
public class AutoDestroy : MonoBehaviour {
	// Effects will be destroyed after 'seconds'
	public float IdleTime = 1f;

	public float Length
	{
		get { return IdleTime; }
	}
	
	private float m_Remaining;
	/// <summary>
	/// The lifetime is read once here, so changing IdleTime afterwards does not change the
	/// countdown.
	/// </summary>
	void Awake () {
		m_Remaining = IdleTime;
	}
	
	void Update () {
		m_Remaining -= Time.deltaTime;
		if(m_Remaining <= 0.0f)
		{
			GameObject.Destroy(gameObject);
		}
	}
}
