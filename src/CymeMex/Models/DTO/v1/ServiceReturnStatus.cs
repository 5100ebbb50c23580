using System;
using System.Linq;

using CymeMex.Models.DTO.v1.Converters;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	/// <summary>
	/// Service return status.
	/// messages being sent back and forth between the server and the client.
	/// </summary>
	public class ServiceReturnStatus : ServiceReturnStatus<IDTO>
	{
		/// <summary>
		/// Empty Constructor. Perhaps you want <see cref="ServiceReturnStatus<T>(ServiceReturnCodeMajor, Exception, String, ServiceReturnCodeMinor)"/>
		/// </summary>
		public ServiceReturnStatus()
		{ /* BLANK */ }

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CymeMex.Models.DTO.v1.ServiceReturnStatus"/> class.
		/// </summary>
		/// <param name='code'>
		/// Code.
		/// </param>
		/// <param name='exception'>
		/// Exception.
		/// </param>
		/// <param name='service'>
		/// Service.
		/// </param>
		/// <param name='subCode'>
		/// Sub code.
		/// </param>
		protected ServiceReturnStatus(ServiceReturnCodeMajor code, Exception exception, String service, ServiceReturnCodeMinor subCode )
			 : base ( code, exception, service, subCode )
		{
		}
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CymeMex.Models.DTO.v1.ServiceReturnStatus"/> class.
		/// </summary>
		/// <param name='code'>
		/// Code.
		/// </param>
		/// <param name='service'>
		/// Service.
		/// </param>
		protected ServiceReturnStatus(ServiceReturnCodeMajor code, String service)
			: this(code, null, service, ServiceReturnCodeMinor.NONE)
		{

		}

	}

	/// <summary>
	/// Service return status.
	/// messages being sent back and forth between the server and the client.
	/// </summary>
	 [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class ServiceReturnStatus<T> : IDTO
	{
		/// <summary>
		/// JSON Code. <see cref="Code"/>
		/// </summary>
		[JsonProperty(PropertyName = "code")]
		private ServiceReturnCodeMajor code;

		/// <summary>
		/// JSON exception.
		/// </summary>
		[JsonProperty(PropertyName = "_ex"), JsonConverter(typeof(ExceptionConverter))]
		private Exception errorException;

		/// <summary>
		/// Has no JsonProperty attribute, so the service call name stays local and is never sent or
		/// received.
		/// </summary>
		private String serviceCall;

		/// <summary>
		/// JSON Sub Code. <see cref="SubCode"/>
		/// </summary>
		[JsonProperty(PropertyName = "subcode")]
		private ServiceReturnCodeMinor subCode;

		/// <summary>
		/// The type of the payload is fixed by T; the non-generic ServiceReturnStatus uses IDTO.
		/// </summary>
		[JsonProperty(PropertyName = "payload")]
		private T payload;

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CymeMex.Models.DTO.v1.ServiceReturnStatus"/> class.
		/// </summary>
		public ServiceReturnStatus()
		{ }

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CymeMex.Models.DTO.v1.ServiceReturnStatus"/> class.
		/// </summary>
		/// <param name='code'>
		/// major return code.
		/// </param>
		/// <param name='exception'>
		/// Exception.
		/// </param>
		/// <param name='service'>
		/// Service.
		/// </param>
		/// <param name='subCode'>
		/// Minor return code.
		/// </param>
		protected ServiceReturnStatus(ServiceReturnCodeMajor code, Exception exception, String service, ServiceReturnCodeMinor subCode )
		{
			// Assigned through the properties, so any setter logic added later also applies during
			// construction.
			this.Code = code;
			// Serialized as "_ex" through ExceptionConverter, and may be null on success.
			this.ErrorException = exception;
			this.ServiceCall = service;
			this.SubCode = subCode;
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CymeMex.Models.DTO.v1.ServiceReturnStatus"/> class.
		/// </summary>
		/// <param name='code'>
		/// JSON Code. <see cref="Code"/>
		/// </param>
		/// <param name='service'>
		/// JSON service call. <see cref="ServiceCall"/>
		/// </param>
		protected ServiceReturnStatus(ServiceReturnCodeMajor code, String service)
			: this(code, null, service, ServiceReturnCodeMinor.NONE)
		{ /* BLANK */ }

		/// <summary>
		/// Gets or sets the major return code
		/// </summary>
		/// <value>The code.</value>
		public ServiceReturnCodeMajor Code
		{
			get
			{
				return this.code;
			}
			set
			{
				this.code = value;
			}
		}

		/// <summary>
		/// Gets or sets the error exception if applicable.
		/// </summary>
		/// <value>The error exception.</value>
		public Exception ErrorException
		{
			get
			{
				return this.errorException;
			}
			set
			{
				this.errorException = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the service call.
		/// </summary>
		/// <value>The name of the service call.</value>
		public String ServiceCall
		{
			get
			{
				return this.serviceCall;
			}
			set
			{
				this.serviceCall = value;
			}
		}

		/// <summary>
		/// Gets or sets the minor return code
		/// </summary>
		/// <value>The sub code.</value>
		public ServiceReturnCodeMinor SubCode
		{
			get
			{
				return this.subCode;
			}
			set
			{
				this.subCode = value;
			}
		}

		/// <summary>
		/// Gets or sets the payload object returned from a given call.
		/// </summary>
		/// <value>The payload.</value>
		public T Payload
		{
			get
			{
				return this.payload;
			}
			set
			{
				this.payload = value;
			}
		}

        /// <summary>
        /// With the generic class this gives a name such as "ServiceReturnStatus`1" that carries no
        /// type argument.
        /// </summary>
        public string ModelType 
		{
            get { return this.GetType().Name; }
    	 }
	}
}
