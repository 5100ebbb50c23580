using System;
using System.Collections.Generic;

using CymeMex.Models.DTO.v1.Converters;

namespace CymeMex.Models.DTO.v1
{

	/// <summary>
	/// Rebuilds an exception from a key/value map taken from a service reply; its values are
	/// independent of the base Exception members.
	/// </summary>
	public class ServiceException : Exception
	{
		/// <summary>
		/// Keys used in exception maps; ALL lists every standard key.
		/// </summary>
		public static class StandardKeys
		{
			/// <summary>
			/// Name of the originating type
			/// </summary>
			public const String ClassName = "ClassName";
			/// <summary>
			/// The Exception message parameter value supplied to the constructor, as established by the instance's Message property.
			/// </summary>
			public const String Message = "Message";
			/// <summary>
			/// The user-defined information collection related to the exception.
			/// </summary>
			public const String Data = "Data";
			/// <summary>
			/// The inner exception related to the current exception.  null if not present.
			/// </summary>
			public const String InnerException = "InnerException";
			/// <summary>
			/// The URL of the help file for the exception.
			/// </summary>
			public const String HelpURL = "HelpURL";
			/// <summary>
			/// The stack trace
			/// </summary>
			public const String StackTrace = "StackTraceString";
			/// <summary>
			/// The remote stack trace
			/// </summary>
			public const String RemoteStackTrace = "RemoteStackTraceString";
			/// <summary>
			/// Remote stack index
			/// </summary>
			public const String RemoteStackIndex = "RemoteStackIndex";
			public const String ExceptionMethod = "ExceptionMethod";
			/// <summary>
			/// The coercion of the exception type to an HRESULT code.
			/// </summary>
			public const String HResult = "HResult";
			/// <summary>
			/// The name of the application or the object that causes the exception.
			/// </summary>
			public const String Source = "Source";
			/// <summary>
			/// The constant is spelled WatsomBuckets but its value is "WatsonBuckets", which is the
			/// key actually matched.
			/// </summary>
			public const String WatsomBuckets = "WatsonBuckets";
			/// <summary>
			/// string.Empty unless an ArgumentException exception.  Then the name of the argument causing the exception.
			/// </summary>
			public const String ParamName = "ParamName";

			public static readonly String[] ALL = new String[] { ClassName, Message, Data, InnerException, HelpURL, StackTrace, RemoteStackTrace, RemoteStackIndex, ExceptionMethod, HResult, Source, WatsomBuckets, ParamName };
		}


		/// <summary>
		/// Collects keys that none of the branches below handle, so those values are kept.
		/// </summary>
		private ExceptionConverter.IKeyStore extraKeys = new ExceptionConverter.EmptyKeyStore();

		private String source;
		private String helpLink;
		private String st;
		private ServiceException inner;
		private System.Collections.IDictionary data;
		private String message;
		private Type remoteType;

		public ServiceException(ExceptionConverter.IKeyStore fields)
		{
			// Keys are matched case-sensitively by exact string; anything else goes to extraKeys.
			foreach (KeyValuePair<String, object> kvp in fields)
			{
				// Type.GetType returns null when the service type cannot be loaded here, so
				// ServiceType() may be null.
				if (kvp.Key.Equals(StandardKeys.ClassName)) this.remoteType = Type.GetType((String)fields[StandardKeys.ClassName]);
				else if (kvp.Key.Equals(StandardKeys.Data)) this.data = kvp.Value as System.Collections.IDictionary;
				else if (kvp.Key.Equals(StandardKeys.Source)) this.source = kvp.Value as String;
				else if (kvp.Key.Equals(StandardKeys.HelpURL)) this.helpLink = kvp.Value as String;
				else if (kvp.Key.Equals(StandardKeys.InnerException)) this.inner = kvp.Value == null ? null : new ServiceException(kvp.Value as ExceptionConverter.IKeyStore);
				else if (kvp.Key.Equals(StandardKeys.Message)) this.message = kvp.Value as String;
				else if (kvp.Key.Equals(StandardKeys.StackTrace)) this.st = kvp.Value as String;
				else this.extraKeys.Add(kvp);
			}

		}

		public Type ServiceType()
		{ return this.remoteType; }

		public String ServiceMessage
		{
			get
			{
				return this.message;
			}
		}

		public System.Collections.IDictionary ServiceData
		{
			get
			{
				return this.data;
			}
		}

		public ServiceException ServiceInnerException
		{
			get
			{
				return this.inner;
			}
		}

		/// <summary>
		/// Always throws, because a remote exception has no local method to point to.
		/// </summary>
		public System.Reflection.MethodBase ServiceTargetSite
		{
			get { throw new NotImplementedException("Not implemented on remote exceptions."); }
		}

		public String ServiceStackTrace
		{
			get
			{
				return this.st;
			}
		}

		public String ServiceHelpLink
		{
			get
			{
				return this.helpLink;
			}
		}

		public String ServiceSource
		{
			get
			{
				return this.source;
			}
		}

		/// <summary>
		/// Always throws; an HRESULT is not carried over from the remote exception.
		/// </summary>
		protected int ServiceHResult
		{
			get { throw new NotImplementedException("Not implemented on remote exceptions."); }
		}
	}
}
