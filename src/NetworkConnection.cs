/*
 * Unity component holding a connection's integer state and user name behind plain read-write
 * properties with no checks.
 */
using UnityEngine;

public class NetworkConnection : MonoBehaviour
{
    protected int m_state = 0;
    protected string m_userName;

    public int state
    {
        get { return m_state; }
        set { m_state = value; }
    }

    public string userName
    {
        get { return m_userName; }
        set { m_userName = value; }
    }
}
