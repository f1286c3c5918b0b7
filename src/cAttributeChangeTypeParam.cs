// Notice of the attribute-change type picked in cUIAttributeChange.
public class cAttributeChangeTypeParam : cSubjectParam
{
	public cUIAttributeChange.AttributeChangeType AttributeChangeType;

	public cAttributeChangeTypeParam(cUIAttributeChange.AttributeChangeType attribute_change_type)
	{
		AttributeChangeType = attribute_change_type;
	}
}
