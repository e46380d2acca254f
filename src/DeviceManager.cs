/*
 * Lazily creates and caches one controller interface per device id and one network interface per
 * IP address, each on its own child object under the Device Manager. GetController and
 * GetNetworkInterface are the entry points. They create the entry on first use and return the
 * cached one afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class DeviceManager : MonoBehaviour {
	static DeviceManager m_inst;
	static public DeviceManager GetInstance() {
		if (m_inst == null) {
			GameObject go = new GameObject("Device Manager");
			m_inst = go.AddComponent<DeviceManager>();

			GameObject p = GameObject.Find("_Game");
			if (p == null)
				p = new GameObject("_Game");
			go.transform.parent = p.transform;
			// Marks the shared _Game parent, not just this object, to survive scene loads.
			DontDestroyOnLoad(p);
		}
		return m_inst;
	}

	#region Extends Mono

	/// <summary>
	/// Awake resets these static maps, so they start empty whenever a DeviceManager is created.
	/// </summary>
	static Dictionary<string, ControllerInterface> m_controllers;
	static Dictionary<string, NetworkInterface> m_networkInterfaces;
	
	void CreateNetworkInterface<T>() where T : NetworkInterface {

		if (m_networkInterfaces.ContainsKey(Network.player.ipAddress)) {
			return;
		}

		GameObject networkObj = new GameObject(Network.player.ipAddress);
		networkObj.AddComponent<T>();
		
		networkObj.transform.parent = this.transform;
		
		m_networkInterfaces.Add(Network.player.ipAddress, networkObj.GetComponent<T>());


    }

    void CreateControllerInterface()
    {
        if (m_controllers.ContainsKey(SystemInfo.deviceUniqueIdentifier))
        {
			return  ;
        }

        GameObject controller = new GameObject(SystemInfo.deviceUniqueIdentifier);
        // The editor gets LocalPCInterface and every other platform gets LocalAndroidInterface,
        // and both are read back as ControllerInterface.
        if (Application.isEditor)
        {
            controller.AddComponent<LocalPCInterface>();

        }
        else
        {
            controller.AddComponent<LocalAndroidInterface>();
        }
        controller.transform.parent = this.transform;

        m_controllers.Add(SystemInfo.deviceUniqueIdentifier, controller.GetComponent<ControllerInterface>());
    }
    void Awake()
    {
        m_controllers = new Dictionary<string, ControllerInterface>();
        m_networkInterfaces = new Dictionary<string, NetworkInterface>();
    }

    #endregion Extends MonoBehaviour

    #region Functionality

    public ControllerInterface GetController() {
		if (!m_controllers.ContainsKey(SystemInfo.deviceUniqueIdentifier)) {
			CreateControllerInterface();
		}
		return m_controllers[SystemInfo.deviceUniqueIdentifier];
	}

	public NetworkInterface GetNetworkInterface() {
		if (!m_networkInterfaces.ContainsKey(Network.player.ipAddress)) {
			// Network interfaces are always created as NetworkHTTPInterface.
			CreateNetworkInterface<NetworkHTTPInterface>();
		}
		return m_networkInterfaces[Network.player.ipAddress];
	}
	
	#endregion

}
