/*
 * Lazy per-type singleton base for MonoBehaviours. Instance returns the cached T, or else the
 * first T found in the scene, or else a new GameObject named "__" plus the type name with T added,
 * and it marks the result to survive scene loads. SetToDestroOnLoad reverses that by destroying
 * the object when the next scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public abstract class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{

    /// <summary>
    /// Static inside a generic class, so each T has its own instance slot.
    /// </summary>
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = (T)FindFirstObjectByType(typeof(T));
                if (m_instance == null)
                {
                    GameObject gameObject = new GameObject("__" + typeof(T).ToString());
                    m_instance = gameObject.AddComponent<T>();
                }
                // Runs only when the slot was empty, including after OnDestroy or
                // OnApplicationQuit has cleared it.
                DontDestroyOnLoad(m_instance);
            }
            return m_instance;
        }
    }

    public void Dummy()
    {
        return;
    }

    public void SetToDestroOnLoad()
    {
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
    }

    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        try
        {
            Destroy(this.gameObject);
        }
        catch (Exception ex)
        {

        }

    }

    private void OnDestroy()
    {
        // Clearing the slot lets the next Instance access find or create a fresh object.
        m_instance = null;
        SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
    }

    private void OnApplicationQuit()
    {
        m_instance = null;
    }
}
