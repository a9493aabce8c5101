/*
 * Plain settings object carrying the two database names, which consumers reach through the
 * IDbOptions interface.
 */
using Britevex.Analiza.App.Domain.Abstractions;

namespace Britevex.Analiza.App.Domain.Config;  
   /// <summary>
   /// Implements IDbOptions so services depend on the interface.
   /// </summary>
   public class DbOptions : IDbOptions
   {
      /// <summary>
      /// The name of database that have the catalog of companies to sync
      /// </summary>
      public string ConfigDatabaseName { get; set; }
       
      /// <summary>
      /// The name of Database to generate tables to analyze datasets
      /// </summary>
      public string AnalizaDatabaseName { get; set; }

}
