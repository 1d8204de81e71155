/*
 * Routes messages between MonoBehaviours and drives per-frame updates and state machines.
 * Dispatcher.SendMessage packs the sender, receiver, Hash id and optional data into a Message. It
 * then uses Unity's GameObject.SendMessage to call "ProcessMessage" on the receiver's GameObject.
 * There, Entity and StateMachine hand the message to HandleMessage, and StateMachine passes it on
 * to the current State's OnMessage. Both Update methods read Globals.GamePaused each frame and set
 * Time.timeScale to 0 or 1 before picking the logic or pause path. Hash turns names into integer
 * ids and caches them, so the same name and parent always give the same Hash instance.
 */
using System;
using UnityEngine;

//---------------------------------------------------------------------------
// dispatcher class
//---------------------------------------------------------------------------
public class Dispatcher
{
	//---------------------------------------------------------------------------
	public static void SendMessage(MonoBehaviour from, MonoBehaviour to, Hash msg)
	{
		SendMessage(from, to, msg, null);
	}
	public static void SendMessage(MonoBehaviour from, MonoBehaviour to, Hash msg, UnityEngine.Object data )
	{
		Message message = new Message();
        message.m_Data = data;
        message.m_Sender = from;
		message.m_Receiver = to;
        message.m_Hash = msg;
		
		// Unity invokes a method named "ProcessMessage" on each component of the receiver's
		// GameObject, so the call reaches every Entity or StateMachine there, not only the `to`
		// component.
		to.gameObject.SendMessage("ProcessMessage",message);
	}
}
//---------------------------------------------------------------------------
// Entity class
// relies on the dispatcher class for passing messages back and forth
//---------------------------------------------------------------------------
public class Entity : MonoBehaviour 
{
	//---------------------------------------------------------------------------
	// regular Update
	//---------------------------------------------------------------------------
	private void Update()
	{
        // Time.timeScale is written here on every frame by each Entity and StateMachine, so all of
        // them must agree with Globals.GamePaused.
        if (!Globals.GamePaused)
        {
            Time.timeScale = 1.0f;
            UpdateLogic();
        }
        else
        {
            Time.timeScale = 0.0f;
            UpdatePause(); 
        }
	}
	//---------------------------------------------------------------------------
	public virtual void UpdateLogic()
	{
	}
	public virtual void UpdatePause()
	{
	}
	//---------------------------------------------------------------------------
	//					MESSAGES
	//---------------------------------------------------------------------------
	public virtual bool HandleMessage(Message msg)
	{
		return false;
	}
    public void ProcessMessage(Message msg)
    {
        // The return value of HandleMessage is not used further here.
        if (!HandleMessage(msg))
        {
        }
    }
    /// <summary>
    /// Sends to itself, so the message goes through Dispatcher to every ProcessMessage on this
    /// GameObject, including this one.
    /// </summary>
    public void SendMessage(Hash msg)
    {
        Dispatcher.SendMessage(this, this, msg);
    }
    public void SendMessage(Hash msg, UnityEngine.Object data)
    {
        Dispatcher.SendMessage(this, this, msg, data);
    }
    public void SendMessage(MonoBehaviour receiver, Hash msg)
    {
        Dispatcher.SendMessage(this, receiver, msg);
    }
	//---------------------------------------------------------------------------
}
//---------------------------------------------------------------------------
// Simple hash generator class.
//---------------------------------------------------------------------------
public class Hash
{
    /// <summary>
    /// The accumulated id. A child Hash starts from its parent's value and keeps mixing, so "b"
    /// under parent "a" gives a different id from "b" alone.
    /// </summary>
    public int m_uHash = 0;

    public Hash(Hash parent)
    {
        if (parent != null)
        {
            m_uHash = parent.m_uHash;
        }
    }
    private static Hash NullHash = null;
    /// <summary>
    /// Cache keyed by name alone, or by the parent's numeric id, '/', and name. A repeat request
    /// returns the same object.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, Hash> m_Map = new System.Collections.Generic.Dictionary<string, Hash>();
    public static Hash MakeHash(string name)
    {
        return MakeHash(name, NullHash);
    }
    public static Hash MakeHash(string name, Hash uParentHashValue)
    {
        // For example, name "Run" under a parent with id 65 uses the key "65/Run".
        string key = (uParentHashValue != null) ? uParentHashValue.m_uHash + "/" + name : name;
        if (m_Map.ContainsKey(key))
        {
            return m_Map[key];
        }
		
        Hash hash = new Hash(uParentHashValue);
        char[] chars = name.ToCharArray();
		
        for (int i = 0; i < chars.Length; i++)
        {
            int ch = (int)chars[i];
            // Lower-case ASCII letters are folded to upper case, so "run" and "RUN" give equal
            // ids. They are still cached under different keys, as separate instances.
            if( ch >= (int)'a' && ch <= (int)'z' )
            {
                ch += (int)'A' - (int)'a';
            }
            // Shifts bind tighter than ^, so this is (h<<5) ^ (h>>27) ^ ch. For "ab" from 0: 'A'
            // gives 65; then 65<<5 = 2080, 65>>27 = 0, and 2080 ^ 66 = 2146. Because h is a signed
            // int, >> copies the sign bit.
            hash.m_uHash = hash.m_uHash << 5 ^ hash.m_uHash >> 27 ^ ch;
        }

        m_Map[key] = hash;
        return hash;
    }
}
//---------------------------------------------------------------------------
// class to pass messages back and forth, has to have ALL of the possible
// parameters/data for the messages
//---------------------------------------------------------------------------
public class Message
{
	public Hash m_Hash;
	public float m_fDispatchTime;
	public MonoBehaviour m_Sender;
	public MonoBehaviour m_Receiver;
	public UnityEngine.Object m_Data;
}
public abstract class State<entity_type>
{
	public abstract void Enter(entity_type entity);
	public abstract void Execute(entity_type entity,float fTime);
	public abstract void Exit(entity_type entity);
	public virtual string getDescription()
	{
		return (GetType().ToString());
	}
	/// <summary>
	/// Returns false by default, meaning the state did not consume the message.
	/// </summary>
	public virtual bool OnMessage(entity_type entity, Message msg)
	{
		return false;
	}
}
public abstract class StateMachine<entity_type> : MonoBehaviour
{
	/// <summary>
	/// Filled lazily from getOwner the first time UpdateLogic, ChangeState, ProcessMessage or
	/// HandleMessage runs while it is null.
	/// </summary>
	public entity_type m_Owner;
	
	// current
	public State<entity_type> m_currentState;
	// attempted to go to
	public State<entity_type> m_nextState;
	
	// replacement state (handle transition)
	public State<entity_type> m_fadeState;
	// a state to switch to after fading away 
	public State<entity_type> m_postFadeState;
	// the state before we changed to
    public State<entity_type> m_previousState;

	public abstract entity_type getOwner();

    /// <summary>
    /// Switches immediately through ChangeState; a null state is ignored and returned as is.
    /// </summary>
    public State<entity_type> setState(State<entity_type> state)
    {
        if (state != null)
        {
            ChangeState(state);
        }
        return (state);
    }
    public State<entity_type> setFadeState(State<entity_type> state)
    {
        // Only stores the state. Nothing in this class reads m_fadeState afterwards.
        m_fadeState = state;
        return (state);
    }
	private void Update()
	{
        if (!Globals.GamePaused)
        {
            Time.timeScale = 1.0f;
            UpdateLogic(Time.deltaTime);
        }
        else
        {
            Time.timeScale = 0.0f;
            UpdatePaused(Time.deltaTime);
        }
	}
	// override this one
	public virtual void UpdateLogic(float fTime)
	{
		if( m_Owner == null )
		{
			m_Owner = getOwner();
		}
		if(m_currentState != null)
		{
			m_currentState.Execute(m_Owner,fTime);
		}
		// A transition requested during Execute by setting m_nextState takes effect only after
		// Execute returns, and then it is cleared.
		if(m_nextState != null)
		{
			// back off
			ChangeState(m_nextState);
			m_nextState = null;
		}
	}
    public virtual void UpdatePaused(float fTime)
    {
    }
	public void ChangeState(State<entity_type> newState)
	{
		if( m_Owner == null )
		{
			m_Owner = getOwner();
		}
		// A null target leaves everything unchanged. Passing the current state again still runs
		// its Exit and then its Enter.
		if(newState != null)
		{
			m_previousState = m_currentState;

			// exit current state
			if(m_currentState != null)
			{
				// Exit on the old state always runs before Enter on the new one. Both receive the
				// same owner.
				m_currentState.Exit(m_Owner);
			}
			
			// enter the new state
			m_currentState = newState;
			if(m_currentState != null)
			{
				m_currentState.Enter(m_Owner);
			}
		}
	}
	//---------------------------------------------------------------------------
	//					MESSAGES
	//---------------------------------------------------------------------------
    public void ProcessMessage(Message msg)
    {
		if( m_Owner == null )
		{
			m_Owner = getOwner();
		}
        // send message to this first
        if (!HandleMessage(msg))
        {
            // send message to the displayed aspect of this entity
            if (m_currentState != null)
            {
                m_currentState.OnMessage(m_Owner, msg);
            }
        }

    }
	// override this in derived classes
	public virtual bool HandleMessage(Message message)
	{
		if( m_Owner == null )
		{
			m_Owner = getOwner();
		}
        // With a current state this returns true, so ProcessMessage never reaches its own
        // OnMessage fallback. The message therefore goes to the state once.
        if (m_currentState != null)
        {
            m_currentState.OnMessage(m_Owner, message);
            return (true);
        }
        return (false);
	}
    public void SendMessage(Hash msg)
    {
        Dispatcher.SendMessage(this, this, msg);
    }
	public void SendMessage(Hash msg, UnityEngine.Object data)
	{
		Dispatcher.SendMessage(this,this,msg, data);
	}
	public void SendMessage(MonoBehaviour receiver, Hash msg)
	{
		Dispatcher.SendMessage(this, receiver, msg);
	}
	//---------------------------------------------------------------------------
}
