/*
 * Holds one UI event as an id, the sending controller, a cursor id and an untyped parameter, all
 * set once by the constructor.
 */
using UnityEngine;
using System.Collections;

public class UIEvent  {
	
	protected string m_eventId;
	protected ControllerInterface m_sender;
	protected object m_param;
	protected int m_cursorId;
	
	public UIEvent( string p_eventId, ControllerInterface p_sender, int p_cursorId, object p_param )
	{
		m_eventId = p_eventId;
		m_sender  = p_sender;
		m_param   = p_param;
		m_cursorId = p_cursorId;
	}
	
	public string eventId{ get { return m_eventId; } }
	
	public ControllerInterface sender { get { return m_sender;} }

	public int cursorId{ get { return m_cursorId; }}
	
	public object param { get { return m_param; } }
	
	public string paramAsString
	{
		get
		{
			// A list parameter is joined with no separator, so {"a", 1} gives "a1". Any other
			// parameter uses its own ToString.
			IList paramList = m_param as IList;
			if( paramList == null )
				return m_param.ToString();
			
			string list = "";
			foreach( object item in paramList )
			{
				list += item.ToString();
			}
			return list;
		}
	}
}
