	/// <summary>
	/// Instance logs an error and returns null until Instantiate runs. Destroy only drops the
	/// reference, so the next Instantiate builds a fresh T.
	/// </summary>
	public abstract class Singleton<T> where T : class, new()  // <T> si es new()
	{
	  
		
		 protected static T m_Instance = null;

	
	   protected Singleton() { }


	  //Metodo para instanciar mi clase
	   public static void Instantiate( )
	   {

		   if ( m_Instance == null )
		   {
			   m_Instance = new T( );
		   }
	   }

	   public static T Instance
		{
		   get{
			   if (m_Instance == null)
			   {
				   UnityEngine.Debug.LogError("Instancia nula , asegurate de tener una");
				   return null;
			   }

			   return m_Instance;
		   }
		}

	   //Metodo para destruir a mi clase
	   public static void Destroy()
	   {
		   m_Instance = null;  
	   }

	}
