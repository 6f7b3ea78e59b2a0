using System;
using Microsoft.Rest;
using Newtonsoft.Json;

namespace DMS.Models
{
    /// <summary>
    /// Defines the set of inputs provided by the user to log symptoms and test cycle information
    /// </summary>
    public class SymptomRecord
    {
        /// <summary>
        /// Initializes a new instance of the SymptomRecord class.
        /// </summary>
        public SymptomRecord()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SymptomRecord class.
        /// </summary>
        public SymptomRecord(System.DateTime date, int symptomTypeId, bool intercourse, int pregnant, string recordId, System.DateTime created, System.DateTime modified, bool isDeleted)
        {
            // Unlike the other contracts, every field here except Pregnant is required in this
            // constructor.
            Date = date;
            SymptomTypeId = symptomTypeId;
            Intercourse = intercourse;
            // The constructor takes Pregnant as a plain int, so objects built this way never have
            // a null Pregnant. Only deserialization or the setter can leave it null.
            Pregnant = pregnant;
            RecordId = recordId;
            Created = created;
            Modified = modified;
            // IsDeleted is carried in the record itself, so a deletion travels through sync as an
            // update to the record.
            IsDeleted = isDeleted;
        }

        /// <summary>
        /// Gets or sets the Date.
        /// </summary>
        [JsonProperty(PropertyName = "Date")]
        public System.DateTime Date { get; set; }

        /// <summary>
        /// Gets or sets the SymptomTypeId.
        /// </summary>
        [JsonProperty(PropertyName = "SymptomTypeId")]
        public int SymptomTypeId { get; set; }

        /// <summary>
        /// Gets or sets the Intercourse.
        /// </summary>
        [JsonProperty(PropertyName = "Intercourse")]
        public bool Intercourse { get; set; }

        /// <summary>
        /// Gets or sets the Pregnant.
        /// </summary>
        [JsonProperty(PropertyName = "Pregnant")]
        public int? Pregnant { get; set; }

        /// <summary>
        /// Gets or sets the RecordId.
        /// </summary>
        [JsonProperty(PropertyName = "RecordId")]
        public string RecordId { get; set; }

        /// <summary>
        /// Gets or sets the Created.
        /// </summary>
        [JsonProperty(PropertyName = "Created")]
        public System.DateTime Created { get; set; }

        /// <summary>
        /// Gets or sets the Modified.
        /// </summary>
        [JsonProperty(PropertyName = "Modified")]
        public System.DateTime Modified { get; set; }

        /// <summary>
        /// Gets or sets the IsDeleted.
        /// </summary>
        [JsonProperty(PropertyName = "IsDeleted")]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // RecordId is the only field checked. Null RecordId throws, but an empty RecordId
            // passes, and the DateTime fields are never range-checked.
            if (RecordId == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "RecordId");
            }
        }
    }
}
