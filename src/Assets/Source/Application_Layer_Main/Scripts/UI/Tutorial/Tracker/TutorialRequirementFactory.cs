using System;
using System.Collections.Generic;
using Zenject;

public class TutorialRequirementFactory
{
	public TutorialRequirementFactory(DiContainer container)
	{
		this.container = container;
	}

	public TutorialRequirement Create(BaseTutorialRequirementDescriptor descriptor)
	{
		var descriptorType = descriptor.GetType();
		const string suffix = "Descriptor";
		var name = descriptorType.FullName;
		Type requirementType = name.EndsWith(suffix) ? descriptorType.Assembly.GetType(name.Substring(0, name.Length - suffix.Length)) : null;
		if (requirementType == null || !typeof(TutorialRequirement).IsAssignableFrom(requirementType))
		{
			throw new ArgumentException("No tutorial requirement for descriptor " + descriptorType.Name);
		}
		return (TutorialRequirement)container.Instantiate(requirementType, new List<object> { descriptor });
	}

	private readonly DiContainer container;
}
