/*
 * Keeps a single lazily created registry that hands out one shared instance per BaseFunctional
 * type, creating and caching it on first request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FunctionCenter
{
    private static FunctionCenter instance;
    private List<BaseFunctional> funcs = new List<BaseFunctional>();
    public FunctionCenter()
    {
        funcs = new List<BaseFunctional>();
    }

    public static FunctionCenter Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new FunctionCenter();
            }
            return instance; 
        }
    }

    public static T Get<T>() where T : BaseFunctional,new()
    {
        return Instance._Get<T>();

    }

    T _Get<T>() where T : BaseFunctional,new()
    {
        for (int i = 0; i < funcs.Count; i++)
        {
            // Matches the exact runtime type, so a cached subclass of T never answers a request
            // for T itself.
            if (funcs[i].GetType().Equals(typeof(T)))
                return funcs[i] as T;
        }
        // Not found, so the new instance is cached for every later Get of T.
        T func = new T();
        funcs.Add(func);
        return func;
    }

}
