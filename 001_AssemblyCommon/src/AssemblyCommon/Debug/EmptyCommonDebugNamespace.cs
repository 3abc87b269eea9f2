using ES;

namespace Common.Debug
{
}
