/*
 * The first Awake for each T stores that component as the shared Instance and calls Init. Later
 * copies destroy their GameObject. Before that first Awake, Instance logs two errors and returns
 * null.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T: MonoSingleton<T> //<T> --> tipo de la clase acepta random type
{
   private static T m_Instance=null;

   public static T Instance{

      get{
         if(m_Instance==null) {
            Debug.LogError("Instancia nula , asegurate de tener una");
            Debug.LogError(typeof(T).Name);
            return null;
          }
        
         return m_Instance;
      }
   }

    void Awake( )
    {
         
      if(m_Instance==null){
         
         m_Instance=this as T;
         m_Instance.Init();

      }
      else {
         
         Destroy(gameObject);
      }
   }

    public virtual void Init()
    {

    }
}
