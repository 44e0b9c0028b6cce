using System.Configuration;
using System.Data;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    /// <summary>
    /// Database access for the pages: opens the connection named POSMySQL in web.config and runs
    /// queries on it.
    /// </summary>
    public class CDBUtil
    {
        /// <summary>
        /// Returns an open connection; the caller closes it.
        /// </summary>
        public MySqlConnection EstablishConnection()
        {
            MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["POSMySQL"].ConnectionString);
            conn.Open();
            return conn;
        }

        public DataTable List(string strSQL, MySqlConnection conn)
        {
            DataTable dtObj = new DataTable();
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(strSQL, conn))
            {
                adapter.Fill(dtObj);
            }
            return dtObj;
        }
    }
}
