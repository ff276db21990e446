using System;
using Ellano.Data;
using Ellano.Data.Extensions.Attributes;
using Ellano.Dependency;
using Ellano.Platform.Data;
using Ellano.Platform.Forms.Infos;

namespace Tests.EllanoPlatform
{
    /// <summary>
    /// A form for each test of the platform modules, whose records go to ellanotest_formrecords
    /// (created by EllanoTestData).
    /// </summary>
    public static class ModulesTestData
    {
        public static void Ensure()
        {
            EllanoTestData.Ensure();
        }

        /// <summary>
        /// A new form (its own unique id) whose records go to ellanotest_formrecords.
        /// </summary>
        public static Form SaveForm(ActionRequest request)
        {
            var form = new Form { FormName = "test records", FormUniqueId = Guid.NewGuid().ToString(), TableName = "ellanotest_formrecords", PrimaryKeyColumn = "RecordId" };
            return DependencyConfig.Resolve<IRepository>().Save(request, form).Result;
        }
    }

    public class TestFormRecord
    {
        public long RecordId { get; set; }
        public string Title { get; set; }
        public int Amount { get; set; }
        public DateTime? DueDate { get; set; }

        [TableName]
        public string __TableName { get { return "ellanotest_formrecords"; } }
    }
}
