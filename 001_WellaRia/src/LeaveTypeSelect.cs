using System.Data.SqlClient;
using ApexBaseClasses;

namespace WellaRia
{
}
