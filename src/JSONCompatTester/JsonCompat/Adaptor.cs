using System;
using LitJson;
using CymeMex.Models.v1;
using CymeMex.Models.DTO.v1;

namespace JSONCompatTester.JsonCompat
{
    /// <summary>
    /// Responsible for combining JsonMapper (existing library in Unity) with the JsonConverter
    /// to enable in the existing role create mechanism used in the converter.
    /// </summary>
    class Adaptor
    {
        public Adaptor()
        {
        }

        /// <summary>
        /// Wrapped as LitJson delegates so registration can be done for IDTO in one place.
        /// </summary>
        internal static ExporterFunc<IDTO> GetExporter()
        {
            return new ExporterFunc<IDTO>(WriteDTO);
        }

        internal static ImporterFunc<object, IDTO> GetImporter()
        {
            return new ImporterFunc<object, IDTO>(GenerateDTO);
        }

        /// <summary>
        /// This method acts as a delegate for LitJson.
        ///     LitJson calls this method for all types that are of an interface of IDTO.
        /// This method only manually decodes the type we've told it to, which is the IDTO interface.
        /// The JsonConverter the determines which type of IDTO instance we are trying to create and
        /// importing via JSON.
        /// </summary>
        /// <returns>The DT.</returns>
        /// <param name="obj">Object.</param>
        private static IDTO GenerateDTO(Object obj)
        {
            // Returns a new User whatever obj contains.
            Console.WriteLine("CALLED");
            return new User();
        }

        /// <summary>
        /// This method acts as a delegate to LitJson.
        ///     LitJson calls this method for all types that are instanaces of the IDTO interface.
        /// This methods just skips the default exportation process and let the serializer handle
        /// the type check and determination of the class type.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <param name="writer">Writer.</param>
        private static void WriteDTO(IDTO obj, JsonWriter writer)
        {
            // We blank this out because we have the type check and custom DTO class type
            // determination in RoleCreationConverter. LitJson first sees the interface is being
            // used so it skips the Base Preference checking because it can't create an instance 
            // of the interface.
            Console.WriteLine("CALLED");
        }

        /// <summary>
        /// Registers the IDTO exporter and importer with the global JsonMapper, so it affects every
        /// later call in the process; call it before serializing.
        /// </summary>
        public static void Register()
        {
            JsonMapper.RegisterExporter<IDTO>(Adaptor.GetExporter());
            JsonMapper.RegisterImporter<object, IDTO>(Adaptor.GetImporter());
        }
    }
}
