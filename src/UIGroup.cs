using UnityEngine;
using System.Collections.Generic;

public class UIGroup : MonoBehaviour {
	
	
	Dictionary<string, UIControl> m_controls = null;
	
	public Dictionary<string, UIControl> controls {
		get { return m_controls; }
	}
	
	public bool withAnimation = false;
	
	bool m_isShuttingDown;
	Vector3 m_prevPosition;
	
	void OnApplicationQuit() {
		m_isShuttingDown = true;
	}
	
	// Use this for initialization
	/**
	 * 
	 *	The initialization function for a UI Group. Note that
	 *	Child UIControls call the UIManager to add themselves to the list.
	 *
	 **/
	void Start () {
		m_isShuttingDown = false;
		
		m_controls = new Dictionary<string, UIControl>();
		
		// Add itself to the list when created.
		if(!Game.GetUIManager().groups.ContainsKey(name))
			Game.GetUIManager().groups.Add(name, this);
		m_prevPosition = transform.localPosition;
		
	}
	
	/**
	 * 
	 *	Added this EXPENSIVE update function to update dictionaries.
	 *	Be careful about adding and removing controls dynamically. As long as
	 *	they are sane about it i.e. using enabled(true/false) will do.
	 * 
	 **/
	void Update() {
		
		// Check if and re-add self
		if(!Game.GetUIManager().groups.ContainsKey(name))
		{
			Game.GetUIManager().groups.Add(name, this);
		}
		
		var controls = GetComponentsInChildren<UIControl>();
		var controlsByName = new Dictionary<string, UIControl>();
		foreach(var control in controls) {
				if(!controlsByName.ContainsKey(control.name))
					controlsByName.Add(control.name, control);
		}
		m_controls = controlsByName;
	}
	
	void OnDestroy() {
		if(!m_isShuttingDown) {
			Game.GetUIManager().groups.Remove(name);
		}
	}
	
	/**
	 * 
	 *	The enabled property of the UIGroup.
	 *	This property sends calls to any child controls. If
	 *	the control is some sort of Label, the label is also hidden
	 *	or shown.
	 * 
	 **/
	public bool enabled {
		get { return gameObject.active; }
		set {
			
			foreach(var pair in controls) {
				if(pair.Value.GetType() == typeof(UILabel))
					 UIManager.GetInstance().controls[this.name+"/"+pair.Key].transform.active = value;
			}

			if(withAnimation) {
				transform.localPosition = new Vector3(0,  value ? 0 : -1000, value ? 0 : -1000);	
			} else {
				transform.localPosition = new Vector3(0,  value ? m_prevPosition.y : -1000 ,  value ? m_prevPosition.z : -1000);	
			}
			gameObject.active = value;
		}
	}
}
