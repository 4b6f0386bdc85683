/*
 * Synchronizes employee data in both directions between each configured SQL database and one or
 * more LDAP directories. SyncLDAP loads database values (custom fields per import batch, plus
 * intrinsic columns from dbo.vwEmployeeAll) into one hashtable keyed by person, field type and
 * field. It then searches LDAP and, one transaction per directory user, updates or inserts
 * database employees. A second pass assigns managers once all inserts are done. Finally it writes
 * mapped database values back to matching directory users. PersonIDHashedByLDAPKey links key
 * values to person ids and lets numeric string keys match despite leading zeros.
 */
using Apex32BitBOs;
using ApexBaseClasses;
using WellaRia;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.DirectoryServices;
using System.Text;
using System.Text.RegularExpressions;

namespace QuaroTo
{
    /// <summary>
    /// Inherits configuration such as Enable, Test, Verbose, FieldMappings, ConnectionStrings and
    /// LDAPSources from LDAPSyncServiceSettings. Processes every connection string in turn within a
    /// single SyncLDAP call.
    /// </summary>
    public class LDAPSyncService : LDAPSyncServiceSettings
    {
        public LDAPSyncService(string serviceName) : base(serviceName)
        {
        }

        /// <summary>
        /// Runs the full synchronization for every connection string. The steps depend on order:
        /// manager assignment only happens after all directory users are imported. A missing custom
        /// field or a failed database or LDAP query aborts the run with an ApplicationException. A
        /// failure for a single person is logged, and the loop moves on to the next person.
        /// </summary>
        public void SyncLDAP()
        {
            if (!Enable)
            {
                this.LogInformation("Synchronizing LDAP is disabled in the configuration file");
                return;
            }

            // Holds every database value read so far, keyed by person id, field type and field
            // name. It is created once outside the connection loop, so values from earlier
            // connections stay in it.
            Hashtable oDbValuesHashedByPersonField = new Hashtable();

            LogInformation("Retrieving values for custom fields");
            // These lists are also created outside the connection loop. A field removed while
            // handling one database stays removed for later connections.
            ArrayList oUnretrievedCustomSourceFields = new ArrayList(FieldMappings.ListFieldsForType(FieldTypeEnum.CustomSource));
            ArrayList oUnretrievedCustomTargetFields = new ArrayList(FieldMappings.ListFieldsForType(FieldTypeEnum.CustomTarget));

            foreach (string tcon in ConnectionStrings)
            {
                ArrayList oInactiveDbBatches = new ArrayList();
                IListItem[] oDbImportBatches;
                // This first connection is used only for metadata and batch lists. It is disposed
                // before the employee query, which opens its own connection.
                SqlConnection con = ApexBaseClasses.Data.OpenConnection(tcon);
                try
                {
                    CustomFieldSelect[] customFields = CustomFields.List(con);
                    // Each listed batch item's Key is later used as a person id. The batch is
                    // deleted once its list is in memory, and only the in-memory list is used
                    // afterwards.
                    int importBatchID = Batches.Prepare(con, ApexBaseClasses.TriState.Null);
                    oDbImportBatches = Batches.List(con, importBatchID);

                    if (SkipInactiveEmployees)
                    {
                        // When inactive employees are skipped, their person ids are collected from
                        // a second batch, and that batch is deleted right away.
                        int inactiveBatchId = Batches.Prepare(con, ApexBaseClasses.TriState.False);
                        IListItem[] oDbInactiveBatches = Batches.List(con, inactiveBatchId);
                        foreach (IListItem inactiveBatch in oDbInactiveBatches)
                            oInactiveDbBatches.Add(inactiveBatch.Key);
                        Batches.Delete(con, inactiveBatchId);
						// Sorting is required because UpdateOrInsertDbEmployee looks people up in
						// this list with BinarySearch.
						oInactiveDbBatches.Sort();
                    }
                    foreach (CustomFieldSelect cf in customFields)
                    {
                        if (FieldMappings.Contains(FieldTypeEnum.CustomSource, cf.Field))
                        {
                            // The field name is lowercased before removal, so it matches only
                            // configured entries stored in lowercase.
                            oUnretrievedCustomSourceFields.Remove(cf.Field.ToLower());
                            // Custom SOURCE fields are in the database so save them to the hashtable when requested
                            PersonCustomFieldSelect[] oPersonCustomFields = PersonCustomFields.ListForBatch(con, importBatchID, cf.FieldID, false);
                            foreach (PersonCustomFieldSelect pcf in oPersonCustomFields)
                                oDbValuesHashedByPersonField[FieldMappings.GetKeyForPersonTypeField(pcf.PersonID, FieldTypeEnum.CustomSource, pcf.Field)] = pcf.Value;
                        }
                        if (FieldMappings.Contains(FieldTypeEnum.CustomTarget, cf.Field))
                            oUnretrievedCustomTargetFields.Remove(cf.Field.ToLower());
                    }
                    Batches.Delete(con, importBatchID);
                }
                finally
                {
                    if (con != null) { con.Dispose(); }
                }

                // This check runs after the first database is handled. Any configured custom field
                // that database lacks stops the whole run.
                if (oUnretrievedCustomSourceFields.Count > 0)
                {
                    string fields = "";
                    foreach (string field in oUnretrievedCustomSourceFields)
                        fields = fields + "," + field;
                    // Every name is prefixed with a comma, and Substring(1) drops the first one.
                    // For example, ",dept,site" is reported as "dept,site".
                    throw new ApplicationException("Custom fields were listed in the configuration file that could not be found in the database. Add the custom fields to the database or change the configuration file. Field(s)=" + fields.Substring(1));
                }
                if (oUnretrievedCustomTargetFields.Count > 0)
                {
                    string fields = "";
                    foreach (string field in oUnretrievedCustomTargetFields)
                        fields = fields + "," + field;
                    throw new ApplicationException("Custom fields were listed in the configuration file that could not be found in the database. Add the custom fields to the database or change the configuration file. Field(s)=" + fields.Substring(1));
                }

                // Retrieve the dB intrinsic source fields that are listed in the configuration file
                StringBuilder oIntrinsicSourceFields = new StringBuilder();
                // These flags track whether the required columns are already configured. Any that
                // are missing are appended afterwards, because the later code reads PersonID,
                // KeyApexField and the name columns from every row.
                bool bPersonIDFound = false;
                bool bKeyApexFieldFound = false;
                bool bFirstNameFound = false;
                bool bLastNameFound = false;
                foreach (string field in FieldMappings.ListFieldsForType(FieldTypeEnum.IntrinsicSource))
                {
                    if (oIntrinsicSourceFields.Length != 0) { oIntrinsicSourceFields.Append(","); }
                    // Column names go inside brackets, with any "]" doubled. For example,
                    // configured fields Email and Dept give "[Email],[Dept]". PersonID, the key
                    // field, First Name and Last Name are then added if absent.
                    oIntrinsicSourceFields.Append("["); oIntrinsicSourceFields.Append((field ?? "").Replace("]", "]]")); oIntrinsicSourceFields.Append("]");
                    if (field.ToLower() == "personid") { bPersonIDFound = true; }
                    if (field.ToLower() == KeyApexField.ToLower()) { bKeyApexFieldFound = true; }
                    if (field.ToLower() == "first name") { bFirstNameFound = true; }
                    if (field.ToLower() == "last name") { bLastNameFound = true; }
                }
                if (!bPersonIDFound) { if (oIntrinsicSourceFields.Length != 0) { oIntrinsicSourceFields.Append(","); } oIntrinsicSourceFields.Append("PersonID"); }
                if (!bKeyApexFieldFound) { if (oIntrinsicSourceFields.Length != 0) { oIntrinsicSourceFields.Append(",["); } oIntrinsicSourceFields.Append((KeyApexField ?? "").Replace("]", "]]")); oIntrinsicSourceFields.Append("]"); }
                if (!bFirstNameFound) { if (oIntrinsicSourceFields.Length != 0) { oIntrinsicSourceFields.Append(","); } oIntrinsicSourceFields.Append("[First Name]"); }
                if (!bLastNameFound) { if (oIntrinsicSourceFields.Length != 0) { oIntrinsicSourceFields.Append(","); } oIntrinsicSourceFields.Append("[Last Name]"); }
                // The resulting query looks like "SELECT [Email],[Dept],PersonID,[First
                // Name],[Last Name] FROM dbo.vwEmployeeAll", with the key column included as well.
                string tDbSQL = "SELECT " + oIntrinsicSourceFields.ToString() + " FROM dbo.vwEmployeeAll";
                if (SkipInactiveEmployees)
                    tDbSQL += " WHERE [Active Employee]=1";
                LogInformation("Retrieving field values from dbo.vwEmployeeAll: " + tDbSQL);
                DataTable oEmployees;
                try
                {
                    SqlConnection connection = ApexBaseClasses.Data.OpenConnection(tcon);
                    try
                    {
                        SqlCommand command = ApexBaseClasses.Data.CreateSqlCommandForCreate(tDbSQL, connection);
                        IDataReader dataReader = command.ExecuteReader();
                        try
                        {
                            oEmployees = ApexBaseClasses.Data.ConvertDataReaderToDataTable(dataReader);
                        }
                        finally
                        {
                            if (dataReader != null) { dataReader.Dispose(); }
                        }
                    }
                    finally
                    {
                        if (connection != null) { connection.Dispose(); }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while opening, executing or reading is wrapped with the SQL text
                    // attached. This stops the run.
                    throw new ApplicationException("Error occurred when selecting dbo.vwEmployeeAll: " + tDbSQL, ex);
                }

                // Map values in the intrinsic fields
                foreach (DataRow employee in oEmployees.Rows)
                {
                    // The cast needs PersonID to be a non-null int in every row.
                    int iPersonID = (int)employee["PersonID"];
                    foreach (DataColumn col in oEmployees.Columns)
                        oDbValuesHashedByPersonField[FieldMappings.GetKeyForPersonTypeField(iPersonID, FieldTypeEnum.IntrinsicSource, col.ColumnName)] = employee[col];
                }

                // If NO intrinsic or custom target fields were requested then skip synchronization with LDAP in the custom fields
                if (FieldMappings.ListFieldsForType(FieldTypeEnum.IntrinsicTarget).Length > 0 || FieldMappings.ListFieldsForType(FieldTypeEnum.CustomTarget).Length > 0)
                {
                    PersonIDHashedByLDAPKey hPersonIDHashedByLDAPKey = new PersonIDHashedByLDAPKey();

                    // MapLDAP
                    foreach (IListItem batch in oDbImportBatches)
                    {
                        // Only people in the import batch whose key column value was read get
                        // hashed. The hash maps that value back to the person id.
                        string mapKey = FieldMappings.GetKeyForPersonTypeField(batch.Key, FieldTypeEnum.IntrinsicSource, KeyApexField);
                        if (oDbValuesHashedByPersonField.Contains(mapKey))
                            hPersonIDHashedByLDAPKey.Add(batch.Key, oDbValuesHashedByPersonField[mapKey]);
                    }
                    LogInformation("Hashed " + hPersonIDHashedByLDAPKey.Count + " people");

                    // Query LDAP to make sure there is only one match for each key field
                    ArrayList propertiesToLoad = new ArrayList();
                    propertiesToLoad.Add("givenName");
                    propertiesToLoad.Add("sn");
                    propertiesToLoad.Add("objectguid");
                    // objectguid is always loaded, because UpdateOrInsertDbEmployee builds a Guid
                    // from it. The key property is added only when it is a different field.
                    if (KeyLDAPField.ToLower() != "objectguid")
                        propertiesToLoad.Add(KeyLDAPField);
                    if (Verbose)
                    {
                        LogInformation("Executing LDAP query " + LDAPQuery);
                        StringBuilder oPropertyList = new StringBuilder();
                        bool bMore = false;
                        foreach (string prop in propertiesToLoad)
                        {
                            if (bMore) { oPropertyList.Append(','); } else { bMore = true; }
                            oPropertyList.Append(prop);
                        }
                        LogInformation("LDAP properties to load: " + oPropertyList.ToString());
                    }
                    ArrayList oSearchResults = new ArrayList();
                    try
                    {
                        // Results from every source are concatenated into one list. A failure on
                        // any source aborts the run, including results already collected.
                        foreach (string ldapsource in LDAPSources)
                            oSearchResults.AddRange(LDAP.SearchLDAP(ldapsource, LDAPQuery, (string[])propertiesToLoad.ToArray(typeof(string))));
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Executed LDAP query " + LDAPQuery + ". ", ex);
                    }

                    if (Verbose)
                        LogInformation("LDAP query returned " + oSearchResults.Count + " records.");

                    // Copy data from LDAP to Apex 
                    int iRecordNumber = 1;
                    ArrayList managerResults = new ArrayList();
                    SqlConnection openDbConnection = ApexBaseClasses.Data.OpenConnection(tcon);
                    try
                    {
                        // One NormalizedImportFields instance is built on the import connection
                        // and shared by every user processed on it.
                        NormalizedImportFields oNormalizedImportFields = new NormalizedImportFields(openDbConnection);
                        // Test mode performs database metadata queries and LDAP searchs BUT NO INSERTs, UPDATEs or DELETEs
                        if (Test == true)
                        {
                            foreach (SearchResult ldapUser in oSearchResults)
                            {
                                try
                                {
                                    // Test mode performs database metadata queries and LDAP searchs BUT NO INSERTs, UPDATEs or DELETEs
                                    SqlTransaction transaction = openDbConnection.BeginTransaction();
                                    try
                                    {
                                        LogInformation("Processing ldapUser " + (iRecordNumber++) + " of " + oSearchResults.Count);
                                        UpdateOrInsertDbEmployee(transaction, oInactiveDbBatches, hPersonIDHashedByLDAPKey, ldapUser, oNormalizedImportFields, managerResults);
                                        // In test mode, each user's changes are rolled back, and
                                        // the manager pass below is skipped entirely.
                                        transaction.Rollback();
                                    }
                                    finally
                                    {
                                        if (transaction != null) { transaction.Dispose(); }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogException(ex);
                                }
                            }
                        }
                        else
                        {
                            foreach (SearchResult ldapUser in oSearchResults)
                            {
                                try
                                {
                                    // Each directory user gets its own transaction. If an
                                    // exception occurs before Commit, the transaction is disposed
                                    // uncommitted and rolls back, and only that user's changes are
                                    // lost.
                                    SqlTransaction transaction = openDbConnection.BeginTransaction();
                                    try
                                    {
                                        LogInformation("Importing ldapUser " + (iRecordNumber++) + " of " + oSearchResults.Count);
                                        UpdateOrInsertDbEmployee(transaction, oInactiveDbBatches, hPersonIDHashedByLDAPKey, ldapUser, oNormalizedImportFields, managerResults);
                                        transaction.Commit();
                                    }
                                    finally
                                    {
                                        if (transaction != null) { transaction.Dispose(); }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // The exception is logged and the loop continues with the next
                                    // directory user.
                                    LogException(ex);
                                }
                            }

                            // When we inserted new records in the first pass, we could not assigned manager ids because the the person assigned to the manager may not have been inserted
                            // yet. During a second pass, AFTER all the inserts occurred, it is safe to assign manager ids. 
                            // Do this whether or not we inserted new records; it's sometimes the case that new employees over multiple imports
                            // are insert-ed and there are manager LDAP assignments to existing employees.
                            UpdateManagers(openDbConnection, hPersonIDHashedByLDAPKey, managerResults);
                        }
                    }
                    finally
                    {
                        if (openDbConnection != null) { openDbConnection.Dispose(); }
                    }
                }

                // Copy data from Apex to LDAP
                if (FieldMappings.ListFieldsForType(FieldTypeEnum.IntrinsicSource).Length > 0 || FieldMappings.ListFieldsForType(FieldTypeEnum.CustomSource).Length > 0)
                {
                    LogInformation("Copying data from iHR database to AD");
                    foreach (IListItem employee in oDbImportBatches)
                    {
                        try
                        {
                            // dB values
                            if (oInactiveDbBatches.Contains(employee.Key))
                            {
                                LogInformation("Skipping inactive db employee " + employee.Text);
                                continue;
                            }
                            String oKey = FieldMappings.GetKeyForPersonTypeField(employee.Key, FieldTypeEnum.IntrinsicSource, KeyApexField);
                            if (!oDbValuesHashedByPersonField.Contains(oKey))
                                throw new ApplicationException("oDbValuesHashedByPersonField does not contain " + oKey);

                            object keyLDAPValue = oDbValuesHashedByPersonField[oKey];
                            // Null, DBNull and empty key values mean the person has no directory
                            // link, so the person is logged and skipped.
                            if (keyLDAPValue == null || DBNull.Value.Equals(keyLDAPValue) || keyLDAPValue.ToString() == "")
                                LogInformation("Skipping active db employee " + employee.Text + " because associated ldap " + oKey + " value is missing");
                            else
                            {
                                string sKeyLDAPValue = keyLDAPValue.ToString();

                                // DOMAIN\samaccountname is a special case because user enters domain\samaccountname and ldap really stores samaccountname
                                // Strip off the domain part of sKeyLDAPValue
                                if (KeyLDAPField.ToLower().Trim() == "samaccountname")
                                {
                                    string[] parts = sKeyLDAPValue.Split('\\');
                                    if (parts.Length == 2)
                                        sKeyLDAPValue = parts[1];
                                }
                                // This code queries the LDAP like the import routine above except it will be searching on a single match.
                                // Query LDAP
                                string ldapQuery = "(&(objectCategory=person)(objectClass=user)(" + KeyLDAPField + "=" + sKeyLDAPValue + "))";
                                string ppLdapRoot;
                                Guid ldapGuid;
                                try
                                {
                                    // ppLdapRoot is returned through the out parameter and
                                    // reported in the skip message when no guid is found.
                                    ldapGuid = LDAP.GetGuidForProperty(KeyLDAPField, sKeyLDAPValue, out ppLdapRoot);
                                }
                                catch (Exception ex)
                                {
                                    throw new ApplicationException("Error occurred while querying ldap " + ldapQuery, ex);
                                }

                                // LdapGuid is empty when user is not found. It also may be blank when the user's guid has already been found. Either way we cannot update it here.
                                if (Guid.Empty.Equals(ldapGuid))
                                    LogInformation("Skipping active db employee " + employee.Text + " because associated ldap guid value is empty. ldapRoot=" + ppLdapRoot + " query=" + ldapQuery);
                                else
                                {
                                    LogInformation("Comparing db employee " + employee.Text + " to ldap user where guid=" + keyLDAPValue.ToString());

                                    // LDAP values

                                    ArrayList oMappedDbValues = new ArrayList();
                                    // For each LDAP target field, the mapped source field's value
                                    // is looked up for this person. A missing value throws, and
                                    // that skips only this employee.
                                    foreach (string field in FieldMappings.ListFieldsForType(FieldTypeEnum.LDAPTarget))
                                    {
                                        FieldTypeEnum sourceType;
                                        string sourceField;
                                        FieldMappings.GetSourceApexFieldForLDAPTargetField(field, out sourceType, out sourceField);

                                        oKey = FieldMappings.GetKeyForPersonTypeField(employee.Key, sourceType, sourceField);
                                        if (!oDbValuesHashedByPersonField.Contains(oKey))
                                            throw new ApplicationException("No value in oDbValuesHashedByPersonField for " + oKey);
                                        oMappedDbValues.Add(oDbValuesHashedByPersonField[oKey]);
                                    }
                                    // This names list and lValues are in the same order, because
                                    // both come from the same LDAPTarget field list.
                                    String[] lProperties = FieldMappings.ListFieldsForType(FieldTypeEnum.LDAPTarget);
                                    object[] lValues = oMappedDbValues.ToArray();

                                    if (Test)
                                        LogInformation("TEST: Would update LDAP person " + employee.Text + " (LDAP properties=" + EnumerateStrings(lProperties) + ", dB values=" + EnumerateStrings(lValues) + ")");
                                    else
                                    {
                                        StringBuilder oMessage = new StringBuilder();
                                        // update the LDAP record
                                        LDAP.UpdateADRecipient(ldapGuid, employee.Text, lProperties, lValues, oMessage);
                                        if (Verbose)
                                            LogInformation("Writing " + oMappedDbValues.Count + " LDAP properites for " + employee.Text + ". " + oMessage.ToString());
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogException(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the second pass for manager links. Each collected assignment is resolved to a
        /// manager person id through the key hash, which now also holds people inserted in the
        /// first pass. Each update runs directly on the connection, outside any transaction, and a
        /// failure for one assignment is logged without stopping the others.
        /// </summary>
        private void UpdateManagers(SqlConnection openConnection, PersonIDHashedByLDAPKey personIDHashedByLDAPKey, ArrayList managerResults)
        {
            if (managerResults.Count > 0)
            {
                if (Verbose)
                    LogInformation("Second pass. Updating " + managerResults.Count + " manager assignments.");
                foreach (WellaRia.ImportDbManagerFromLDAPResult managerAssign in managerResults)
                {
                    // Declared outside the try block so the catch block can include whatever
                    // manager id was reached in its message.
                    NullableInt managersPersonID = NullableInt.Null; // required for exception reporting
                    try
                    {
                        // Clear existing manager assignment to permit inserts
                        managersPersonID = NullableInt.Null;
                        // Matches keys made only of zeros, such as "0" or "000". These are treated
                        // as meaning no manager.
                        Regex regExZeroStart = new Regex("^0+$");

                        // A manager key that is null, empty, or all zeros clears the employee's
                        // manager instead of looking one up.
                        if (managerAssign.ManagerKey == null || managerAssign.ManagerKey == "" || regExZeroStart.IsMatch(managerAssign.ManagerKey))
                            Employees.UpdateManager(openConnection, managerAssign.EmployeeID, NullableInt.Null);
                        else if
                          (personIDHashedByLDAPKey.Contains(managerAssign.ManagerKey))
                        {
                            managersPersonID = NullableInt.Null;

                            // Contains has already succeeded, so PersonID resolves through either
                            // the exact key or its numeric value.
                            managersPersonID.ID = personIDHashedByLDAPKey.PersonID(managerAssign.ManagerKey);

                            Employees.UpdateManager(openConnection, managerAssign.EmployeeID, managersPersonID);
                        }
                        else
                            LogInformation("Tried to assign manager " + managerAssign.ManagerKey + " to employee (db EmployeeID=" + managerAssign.EmployeeID.ToString() + ") but could not find matching employeeid for manager.");
                    }
                    catch (Exception ex)
                    {
                        LogException(new ApplicationException("Could not assign manager " + managerAssign.ManagerKey + " to employee (db EmployeeID=" + managerAssign.EmployeeID.ToString() + " db ManagerId=" + managersPersonID.ToString("NULL") + "). " + BAMUtilities.GetErrorMessage(ex), ex));
                    }
                }
            }
        }

        /// <summary>
        /// Imports one directory user inside the caller's transaction. The user's key value is
        /// found, from objectguid or KeyLDAPField. A person is inserted when that key is unknown;
        /// when the key is known and the person is active, they are updated. Any pending manager
        /// assignments go into managerResults for UpdateManagers.
        /// </summary>
        private void UpdateOrInsertDbEmployee(SqlTransaction transaction, ArrayList inactivePersonIDs, PersonIDHashedByLDAPKey personIDHashedByLDAPKey, SearchResult ldapUser, NormalizedImportFields normalizedFields, ArrayList managerResults)
        {
            ResultPropertyCollection o = ldapUser.Properties;
            // objectguid must be present; its first value is used as the byte array of the Guid.
            Guid ldapGuid = new Guid((byte[])o["objectguid"][0]);
            object ldapKeyValue;
            // The display name is built from the entry path, given name, surname and key value. It
            // is used only in log text and passed to UpdateDbPerson.
            string sNickName = ldapUser.Path;
            if (sNickName == null)
                sNickName = "";
            ResultPropertyValueCollection objGivenName = o["givenName"];
            if (objGivenName != null && objGivenName.Count > 0)
                sNickName = sNickName + " " + objGivenName[0].ToString();
            objGivenName = o["sn"];
            if (objGivenName != null && objGivenName.Count > 0)
                sNickName = sNickName + " " + objGivenName[0].ToString();
            if (KeyLDAPField.ToLower() == "objectguid")
            {
                ldapKeyValue = ldapGuid;
                LogInformation("LDAP user key is objectguid, value = " + ldapGuid.ToString() + " " + sNickName);
            }
            else
            {
                // When the key property cannot be read, the method logs and returns without
                // inserting or updating. With IgnoreLDAPSchemaErrors unset, true is passed as the
                // third argument.
                ResultPropertyValueCollection property = WellaRia.LDAP.GetProperty(o, KeyLDAPField, !IgnoreLDAPSchemaErrors);
                if (property == null)
                {
                    LogInformation("LDAP user key is " + KeyLDAPField + " and property was not found. objectguid = " + ldapGuid.ToString() + " " + sNickName);
                    return;
                }
                ldapKeyValue = property[0];
                LogInformation("LDAP user key is " + KeyLDAPField + ", value= " + ldapKeyValue.ToString() + " " + sNickName);
            }
            if (ldapKeyValue != null)
                sNickName = sNickName + " " + ldapKeyValue.ToString();

            // If the value in the LDAP key does not match the value in the dB key then insert a new person
            // Code assumes the LDAP Key and the corresponding apex key map to the same data type (e.g. not treating a number in one key as a number and the corresponding number in the other key as a string)
            if (!personIDHashedByLDAPKey.Contains(ldapKeyValue))
            {
                if (sNickName == "")
                    sNickName = "Guid=" + ldapGuid.ToString();

                // When inserts are disabled, the user is only reported in verbose mode. The empty
                // else belongs to the inner Verbose check.
                if (EnableApexDbInserts == false)
                    if (Verbose)
                        LogInformation("Could not find dB record matching LDAP record " + sNickName + ". Would insert new dB record but inserts are disabled in configuration file (enableApexDbInserts=false).");
                    else { }
                else
                {
                    LogInformation("Inserting " + sNickName);
                    StringBuilder oMessage = new StringBuilder();
                    string[] lLDAPfields = FieldMappings.ListFieldsForType(FieldTypeEnum.LDAPSource);
                    String[] lTargetFields = FieldMappings.ListFieldsForType(FieldTypeEnum.IntrinsicTarget);

                    // The employee row is first created with placeholder values, then filled from
                    // the mapped LDAP fields by UpdateDbPerson.
                    int newPersonID = Employees.Insert(transaction, "", "Unspecified", "", "Unspecified", "", "");
                    // The new person is hashed at once, so a later directory user with the same
                    // key updates this person rather than inserting a duplicate. The manager pass
                    // can also find this person.
                    personIDHashedByLDAPKey.Add(newPersonID, ldapKeyValue);
                    // Populates the new Apex person record with the LDAP fields that were listed in the configuration file.
                    WellaRia.LDAP.UpdateDbPerson(transaction, normalizedFields, ldapGuid, newPersonID, sNickName, lLDAPfields, lTargetFields, oMessage, managerResults);
                    // The optional SQL runs in the same transaction, with the new id as
                    // @person_id. If it fails, it throws, and the caller rolls back the whole
                    // insert for this user.
                    if (ExecuteSQLafterInsert != "")
                    {
                        try
                        {
                            SqlCommand command = new SqlCommand(ExecuteSQLafterInsert, transaction.Connection, transaction);
                            command.Parameters.Add("@person_id", SqlDbType.Int).Value = newPersonID;
                            command.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            throw new ApplicationException(ex.ToString() + ". SQL=" + ExecuteSQLafterInsert, ex);
                        }
                    }
                    if (Verbose)
                        LogInformation("Inserted " + sNickName + ". " + oMessage.ToString());
                }
            }
            else // If the LDAP key and apex key match then update the Apex person based on the corresponding ldap values.
            {
                int personID = personIDHashedByLDAPKey.PersonID(ldapKeyValue);
                // BinarySearch needs the sorted inactive list. A negative result means the person
                // is not inactive and can be updated.
                if (inactivePersonIDs.BinarySearch(personID) < 0)
                {
                    if (sNickName == "")
                        sNickName = personID.ToString();
                    else if (sNickName.Length > 0)
                        sNickName = sNickName.Trim() + " (" + personID + ")";

                    StringBuilder oMessage = new StringBuilder();
                    LogInformation("Updating " + sNickName);
                    int[] indexesOfFieldsNotUpdated;
                    // The fields excluded from update are returned as indexes. The same indexes
                    // are passed to the target list so the source and target arrays stay in step.
                    string[] lLDAPfields = FieldMappings.ListUpdatableFieldsForType(FieldTypeEnum.LDAPSource, out indexesOfFieldsNotUpdated);
                    String[] lTargetFields = FieldMappings.ListFieldsForType(FieldTypeEnum.IntrinsicTarget, indexesOfFieldsNotUpdated);
                    WellaRia.LDAP.UpdateDbPerson(transaction, normalizedFields, ldapGuid, personID, sNickName, lLDAPfields, lTargetFields, oMessage, managerResults);
                }
            }
        }

        #region "Save Result"
        /// <summary>
        /// No log records to save because data is read only.
        /// </summary>
        public void SaveResult()
        {
        }
        #endregion
    }

    /// <summary>
    /// Maps key values to person ids. Every key is stored as given. A string made of digits is also
    /// stored under its numeric value, so "00123" and "123" find the same person.
    /// </summary>
    public class PersonIDHashedByLDAPKey
    {
        /// <summary>
        /// Counts entries in the exact-key table only, one per distinct key added.
        /// </summary>
        public int Count
        {
            get
            {
                return m_oPureHash.Count;
            }
        }

        /// <summary>
        /// Exact keys of any type mapped to person ids.
        /// </summary>
        private Hashtable m_oPureHash = new Hashtable();
        /// <summary>
        /// Numeric values of digit-only string keys mapped to person ids, with leading zeros
        /// ignored.
        /// </summary>
        private Hashtable m_oLongHash = new Hashtable();


        /// <summary>
        /// Checks the exact key first. For strings, it then checks the numeric value, so
        /// Contains("0042") is true after Add(7, "42"). Non-string keys fall back to false.
        /// </summary>
        public bool Contains(object key)
        {
            if (m_oPureHash.Contains(key))
                return true;

            if (key is String)
            {
                Regex regex = new Regex(m_tReg);
                Match match = regex.Match((String)key);
                if (match.Success == false)
                    return false;
                // Group 2 is the text after the leading zeros. For "00042" the match gives "42",
                // which is looked up as 42.
                long longvalue = Int64.Parse(match.Groups[2].Value);
                return m_oLongHash.Contains(longvalue);
            }
            return false;
        }

        /// <summary>
        /// Resolves a key the same way Contains does and returns 0 when the key is not a matching
        /// string. Callers check Contains first, because the numeric lookup casts the stored value
        /// directly.
        /// </summary>
        public int PersonID(object key)
        {
            if (m_oPureHash.Contains(key))
                return (int)m_oPureHash[key];

            if (key is String)
            {
                Regex regex = new Regex(m_tReg);
                Match match = regex.Match((String)key);
                if (match.Success == false)
                    return 0;
                long longvalue = Int64.Parse(match.Groups[2].Value);
                return (int)m_oLongHash[longvalue];
            }
            return 0;
        }

        /// <summary>
        /// Adding the same key again replaces its person id in both tables. Digit strings that
        /// share a numeric value overwrite each other in the numeric table.
        /// </summary>
        public void Add(int personID, object key)
        {
            m_oPureHash[key] = personID;
            if (key is String)
            {
                Regex regex = new Regex(m_tReg);
                Match match = regex.Match((String)key);
                if (match.Success)
                {
                    long longvalue = Int64.Parse(match.Groups[2].Value);
                    m_oLongHash[longvalue] = personID;
                }
            }
        }

        /// <summary>
        /// Group 1 captures leading zeros, and group 2 captures the remaining digits used as the
        /// numeric key.
        /// </summary>
        private const string m_tReg = "^(0*)([0-9]+]*)$";
    }
}
