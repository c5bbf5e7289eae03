/*
 * Holds the serialized cursor object, forwarding Init to it and handing it out to callers.
 */
using UnityEngine;

public class MapCursorViewController : MonoBehaviour
{

	[SerializeField]
	MapCursorObject	m_MapCursorObject;


	public	void	Init()
	{
		m_MapCursorObject.Init ();
	}

	public	MapCursorObject	GetMapCursorObject()
	{
		return m_MapCursorObject;
	}
}
