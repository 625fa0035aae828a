/*
 * Provides an IModulesManager implementation with no state or members of its own.
 */
using ObneNex.Interfaces;

namespace ObneNex
{
	class ModulesManager : IModulesManager
	{ }
}
