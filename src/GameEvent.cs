/*
 * Two plain data holders: GameEvent pairs a string id with an object array of parameters, and
 * DeviceEvent carries an int type, the raising MonoBehaviour and one parameter.
 */
using UnityEngine;

public class GameEvent 
{
	private string m_id;
	private object[] m_param;
	
	public string eventId
	{
        get
        {
            return m_id;
        }
        set
        {
            m_id = value;
        }
	}
	
	public object[] eventParam
	{
        get
        {
            return m_param;
        }
        set
        {
            m_param = value;
        }
	}
}

public class DeviceEvent
{
    public int m_type;
    public MonoBehaviour m_controller;
    public object m_param;
}
