using System;
using UnityEngine;

/// <summary>
/// Encapsulates resource paths and lazy resource loading.
/// </summary>
public class DynamicResource
{
    UnityEngine.Object   m_resource;    
    string          m_path = string.Empty;

    public DynamicResource ()   
    {
    }

    public DynamicResource (UnityEngine.Object res, string aPath)  
    {
        m_resource = res;
        m_path = aPath;
    }

    public string path {
        get {
            return m_path;
        }

        set {
            m_path = value;
        }
    }

    /// <summary>
    /// Resource object (lazy load)
    /// </summary>
    /// <value>The resource.</value>
    public UnityEngine.Object resource {
        get {
            // Unity's null check also catches destroyed objects, so the resource reloads after
            // Unload or destruction.
            if (m_resource == null) {
                Load ();    
            }

            return m_resource;
        }
    }

    /// <summary>
    /// Load this instance.
    /// </summary>
    void Load ()    
    {   
        // A path that does not resolve leaves this null, so every access retries the load.
        m_resource = Resources.Load (m_path);
    }

    /// <summary>
    /// Unload this instance.
    /// </summary>
    public void Unload ()   
    {
        Resources.UnloadAsset (m_resource); 
        m_resource = null;
    }
}
