using System;
using BestHTTP;

namespace CymeMex.Utilities.Shared
{
	/// <summary>
	/// Routes warnings and errors to Unity's console, or to the standard console when Unity is not
	/// present. Plain Log calls are discarded.
	/// </summary>
	public class LogHelper
	{
    	/// <summary>
    	/// Intentionally empty, so ordinary log calls produce no output.
    	/// </summary>
    	public static void Log(object message)
    	{
    	}
    	
    	public static void Log(object message, UnityEngine.Object context)
    	{
    	}
    	
    	public static void LogError(object message)
    	{
    		// Converting up front keeps a null message null instead of calling ToString on it.
    		string outputMessage = message == null ? null : message.ToString();
    		
    		try
        	{
            	UnityEngine.Debug.LogError(outputMessage);
        	}
        	catch(MissingMethodException)
        	{
            	//if this catches that means that UnityEngine.Debug is unavailable(i.e. we're running the console unit tests)
            	//so, don't log with Unity, and instead just log to the console
            	Console.WriteLine(outputMessage);
        	} 
    	}
    	
    	/// <summary>
    	/// The context object is what Unity uses to link the entry to a scene object.
    	/// </summary>
    	public static void LogError(object message, UnityEngine.Object context)
    	{
    		string outputMessage = message == null ? null : message.ToString();
    		
    		try
        	{
            	// If Unity is unavailable, the fallback passes context as a format argument; it
            	// only appears if the message contains a {0} placeholder.
            	UnityEngine.Debug.LogError(outputMessage, context);
        	}
        	catch(MissingMethodException)
        	{
            	//if this catches that means that UnityEngine.Debug is unavailable(i.e. we're running the console unit tests)
            	//so, don't log with Unity, and instead just log to the console
            	Console.WriteLine(outputMessage, context);
        	} 
    	}
    	
    	public static void LogWarning(object message)
    	{
			string outputMessage = message == null ? null : message.ToString();
    		
    		try
        	{
            	UnityEngine.Debug.LogWarning(outputMessage);
        	}
        	catch(MissingMethodException)
        	{
            	//if this catches that means that UnityEngine.Debug is unavailable(i.e. we're running the console unit tests)
            	//so, don't log with Unity, and instead just log to the console
            	Console.WriteLine(outputMessage);
        	} 
    	}
    	
    	public static void LogWarning(object message, UnityEngine.Object context)
    	{
			string outputMessage = message == null ? null : message.ToString();
    		
    		try
        	{
            	UnityEngine.Debug.LogWarning(outputMessage, context);
        	}
        	catch(MissingMethodException)
        	{
            	//if this catches that means that UnityEngine.Debug is unavailable(i.e. we're running the console unit tests)
            	//so, don't log with Unity, and instead just log to the console
            	Console.WriteLine(outputMessage, context);
        	} 
    	}
    	
		/// <summary>
		/// Empty body: request and response pairs are accepted and discarded.
		/// </summary>
		public static void LogConnection(HTTPRequest request, HTTPResponse response)
		{
     	}
  	}
}
