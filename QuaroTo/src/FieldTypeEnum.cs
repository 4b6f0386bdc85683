namespace QuaroTo
{
	/// <summary>
	/// Sources are read and targets written: an HR field is a source when the directory is
	/// written from it, and a target when it is written from the directory.
	/// </summary>
	public enum FieldTypeEnum
	{
		IntrinsicSource,
		CustomSource,
		IntrinsicTarget,
		CustomTarget,
		LDAPSource,
		LDAPTarget,
	}
}
