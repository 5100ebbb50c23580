using System;

namespace CymeMex.Models.JsonCompat
{
   /// <summary>
   /// Instructs the serializer how to serialize the object.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false)]
   public sealed class JsonObjectAttribute : JsonContainerAttribute
   {
      private MemberSerialization _memberSerialization;

      /// <summary>
      /// Nullable so an unset value can be told apart from one explicitly set to Required.Default;
      /// the getter still reports Default when unset.
      /// </summary>
      internal Required? _itemRequired;

      /// <summary>
      /// Gets or sets the member serialization.
      /// </summary>
      /// <value>The member serialization.</value>
      public MemberSerialization MemberSerialization
      {
         get
         {
            return _memberSerialization;
         }
         set
         {
            _memberSerialization = value;
         }
      }

      /// <summary>
      /// Gets or sets a value that indicates whether the object's properties are required.
      /// </summary>
      public Required ItemRequired
      {
         // Reading never yields null: an attribute that never had ItemRequired assigned reports
         // Required.Default.
         get { return _itemRequired ?? Required.Default; }
         set { _itemRequired = value; }
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="JsonObjectAttribute"/> class.
      /// </summary>
      public JsonObjectAttribute()
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="JsonObjectAttribute"/> class with the specified member serialization.
      /// </summary>
      /// <param name="memberSerialization">The member serialization.</param>
      public JsonObjectAttribute(MemberSerialization memberSerialization)
      {
         // Routed through the property setter so this constructor and later property assignment
         // store the value the same way.
         MemberSerialization = memberSerialization;
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="JsonObjectAttribute"/> class with the specified container Id.
      /// </summary>
      /// <param name="id">The container Id.</param>
      public JsonObjectAttribute(string id)
         : base(id)
      {
      }
   }
}
