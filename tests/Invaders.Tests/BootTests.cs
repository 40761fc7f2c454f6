using UnityEngine;
using Xunit;

public class BootTests
{
}
