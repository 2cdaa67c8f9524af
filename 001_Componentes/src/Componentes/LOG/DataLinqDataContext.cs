/*
 * LINQ to SQL data context for one table of LOG rows. Every constructor without a mapping source
 * uses the shared attribute-based one. The parameterless constructor reads its connection string
 * from the application settings, while the log writer passes the LogConex connection string
 * instead.
 */
namespace Ralsara.LOG
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using Ralsara.LOG.Properties;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="Asesoria")]
	public class DataLinqDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Static, so every context built without an explicit source shares one mapping source.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		public DataLinqDataContext() : 
				base(global::Ralsara.LOG.Properties.Settings.Default.AsesoriaConnectionString1, mappingSource)
		{
		}
		
		public DataLinqDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public DataLinqDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public DataLinqDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public DataLinqDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public System.Data.Linq.Table<LOG> LOG
		{
			get
			{
				return this.GetTable<LOG>();
			}
		}
	}
}
