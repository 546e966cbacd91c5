using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioPool : MonoBehaviour
{
    /// <summary>
    /// Enitre goal is to create pools of indexed objects and select objects when needed based on 
    /// different parameters.
    /// Instead of intantiating and destroying objects every time an back recalulating the indices. 
    /// </summary>

    [SerializeField]
    float m_timeToLive;         // how long to keep the object in an usable state when  it has finished
    // ...playing the audio file
    public List<PoolObject> m_poolObjects = new List<PoolObject>();  // declare a list of objects that will be our pool

    // declare a couple of list that we can use to keep track of state of object in our pool
    public List<PoolObject> m_runningPoolObjects = new List<PoolObject>();       // List of all pool objects currently being used
    /// <summary>
    /// Idle sources waiting either for reuse or for m_timeToLive to expire.
    /// </summary>
    public List<PoolObject> m_poolObjectsToDispose = new List<PoolObject>();     // List of pool objects that need to be disposed of?

    // Reuses an idle audio source from the pool, or creates a new one, and assigns the clip to it
    public AudioSource InstantiateAudioSource(AudioClip clip)
    {
        // don't do anything if there is no clip
        if (clip == null)
            return null;

        // if component accesed and list is empty initilize
        if (m_poolObjects == null)
            m_poolObjects = new List<PoolObject>();

        // See if there is an unsued audio player object in our list
        PoolObject _poolObject = GetDisposedPoolObject();

        // There is no object in our pool so we create one and add it to the list
        if (_poolObject == null)
        {
            // create a new audio source comp.
            AudioSource _newSourceComponent = gameObject.AddComponent<AudioSource>();

            // create a new pool instance
            _poolObject = new PoolObject(_newSourceComponent);

            // add the pool instance to our list
            m_poolObjects.Add(_poolObject);
        }

        else
        {
            // Taking it off the dispose list prevents cleanUp from destroying a source that is in
            // use again.
            m_poolObjectsToDispose.Remove(_poolObject);
        }

        // reset the _lastUsedTime
        _poolObject.lastUsedTime = -1f;

        // finally set the clip
        _poolObject.audioSource.clip = clip;

        // Add the object to the running objects data structure
        m_runningPoolObjects.Add(_poolObject);

        // set the name
        _poolObject.audioSource.name = clip.name;

        // return the instantiated component
        return _poolObject.audioSource;
    }

    /// <summary>
    /// grabs the first PoolObject that is not playing audio. NULl if there are none
    /// </summary>
    PoolObject GetDisposedPoolObject()
    {
        // Only sources that are stopped qualify; a source still playing is skipped.
        foreach (PoolObject _poolObject in m_poolObjectsToDispose)
        {
            // dont do anything if the object is still playing
            if (_poolObject.audioSource.isPlaying == true)
                continue;

            // return the unsued, non playing object
            return _poolObject;
        }

        // Null makes the caller add a new AudioSource to this GameObject.
        return null;
    }

    /// <summary>
    /// Only the first source whose clip name matches is stopped. A source whose clip is null would
    /// throw here.
    /// </summary>
    public void StopPoolObject(string clipName)
    {
        // Find the Pool Object that is being played
        foreach (PoolObject _poolObject in m_poolObjects)
        {
            AudioSource _source = _poolObject.audioSource;

            // There is an object in our pool with the same name
            if (_source.clip.name.Equals(clipName))
            {
                _source.Stop();
                // Starts the idle clock for expiry, and moves the source from the running list to
                // the dispose list, once.
                _poolObject.lastUsedTime = Time.time;

                m_runningPoolObjects.Remove(_poolObject);
                if (!m_poolObjectsToDispose.Contains(_poolObject))
                    m_poolObjectsToDispose.Add(_poolObject);
                break;
            }
        }
    }

    public void StartPoolObject(string clipName)
    {
        // Find the one at play
        foreach (PoolObject _poolObject in m_poolObjects)
        {
            AudioSource _source = _poolObject.audioSource;

            // There is an object in our pool with the same name
            if (_source.clip.name.Equals(clipName))
            {
                _source.Play();

                // -1 marks it as active again so cleanUp will not treat it as idle until it stops.
                _poolObject.lastUsedTime = -1f;

                m_poolObjectsToDispose.Remove(_poolObject);
                if (!m_runningPoolObjects.Contains(_poolObject))
                    m_runningPoolObjects.Add(_poolObject);
                break;
            }
        }
    }

    // Time lest someone forgets to... clean up
    void Update()
    {
        cleanUp();
    }

    // Get rid of the backlog... mess
    void cleanUp()
    {
        // get the pool objects that have finished playing
        for (int i = 0; i < m_runningPoolObjects.Count; i++)
        {
            // RemoveAt(i--) below keeps the index on the next element after a removal.
            PoolObject _poolObject = m_runningPoolObjects[i];      // a polled indexed object

            // Check for NULLL   it breaks the flow otherwise.. very explicit
            if (_poolObject.audioSource == null)
                break;

            // lastUsedTime below zero means it has not been marked idle yet, so each source is
            // moved only once.
            if (_poolObject.audioSource.isPlaying == false && _poolObject.lastUsedTime < 0f)
            {
                _poolObject.lastUsedTime = Time.time;

                // Remove the object from the running objects queue since it is no longer being used
                m_runningPoolObjects.RemoveAt(i--);

                // Lets only dispose objects when we dont need'em... we might...
                m_poolObjectsToDispose.Add(_poolObject);
            }
        }

        // Destroy all the objects we might no longer need
        if (m_timeToLive > 0f)
        {
            for (int i = 0; i < m_poolObjectsToDispose.Count; i++)
            {
                PoolObject _poolObject = m_poolObjectsToDispose[i];

                // Example: stopped at 10 s with m_timeToLive 5 gives destruction once Time.time
                // passes 15 s.
                if (Time.time > _poolObject.lastUsedTime + m_timeToLive)
                {
                    // Remove from the queue of invalid indexed geometries
                    m_poolObjectsToDispose.RemoveAt(i--);

                    // And of course we should get rid of the object in our list as there is no need to keep them around
                    m_poolObjects.Remove(_poolObject);

                    // Finally get rid of the damn thing
                    Destroy(_poolObject.audioSource);
                }
            }
        }
    }

    /// <summary>
    /// An class for the indexed AudioSource objects with the time since it last had been used if at any
    /// </summary>
    public sealed class PoolObject
    {
        public AudioSource audioSource;
        /// <summary>
        /// -1 means "in use or never used"; any value at or above zero is the time it became idle.
        /// </summary>
        public float lastUsedTime = -1f;

        // constructor for this class
        public PoolObject(AudioSource source)
        {
            audioSource = source;

            lastUsedTime = -1f;
        }
    }
}
