/*
 * Wraps a Dictionary so every read and write runs under one private lock shared by all callers.
 * GetKeys and GetValues build new lists under the lock, so callers can iterate them while the
 * dictionary changes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A dictionary guarded by a lock.
/// </summary>
public sealed class SafeList<D, T>
{
    
	private Dictionary<D, T> m_list = new Dictionary<D, T>();
	private object m_lock = new object();

	public SafeList ()
	{
	}

	public int GetCount(){
		lock(m_lock){
			return m_list.Count;
		}
	}

	public List<D> GetKeys(){
		lock(m_lock){
			return new List<D>(m_list.Keys);
		}
	}

	public List<T> GetValues(){
		lock(m_lock){
			return new List<T>(m_list.Values);
		}
	}

	public bool TryRemove(D key){
		lock(m_lock){
			return m_list.Remove(key);
		}
	}

	public bool TryGet(D key, out T value){
		lock(m_lock){
			// A null key yields false and default(T) here.
			if(key != null && m_list.ContainsKey(key)){
				value = m_list [key];
				return true;
			}else {
				value = default(T);
				return false;
			}
		}
	}

	public void SetVal(D key, T value){
		lock(m_lock){
			m_list [key] = value;
		}
	}

	public void ClearList(){
		lock(m_lock){
			m_list.Clear();
		}
	}
}
