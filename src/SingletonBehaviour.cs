/*
 * MonoBehaviour singleton whose instance is whichever object of S ran Awake last. It stays null
 * until one does, and overrides of Awake must call the base to register.
 */
using UnityEngine;

public class SingletonBehaviour<S> : MonoBehaviour where S : MonoBehaviour
{
    static S mSingleton;

    public virtual void Awake()
    {
        mSingleton = (S)(object)this;
    }

    public static S GetSingleton()
    {
        return mSingleton;
    }

    public static S GetInst()
    {
        return SingletonBehaviour<S>.GetSingleton();
    }

    public static S GetInstance()
    {
        return SingletonBehaviour<S>.GetSingleton();
    }

    public static S Instance
    {
        get { return SingletonBehaviour<S>.GetSingleton(); }
    }
}
